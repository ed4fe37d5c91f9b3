/*
 * Disposable handler that is initialised with an add-in and exposes that add-in and the
 * application.
 */
using System;

namespace PrivaLor.SolidWorks
{
    public interface ISolidWorksEventHandler : IDisposable
    {
        ISolidWorksAddin Addin { get; }
        SolidWorksApplication SolidWorksApplication { get; }

        void Init(ISolidWorksAddin addin);
    }
}
