/*
 * Adds a tolerance-based Is comparison to element equality; the default tolerance is 1e-5.
 */
using System;

namespace Geo.NET;

public interface IElement : IEquatable<IElement>
{
    bool Is(IElement other, double tolerance = 1e-5);
}
