/*
 * Immutable record pairing a token string with an Expirey timestamp that keeps its UTC offset.
 */
using System;

namespace PrivaLor.Licensing.HttpClient.Services.Models.Token;

internal record TokenInformation (string Token, DateTimeOffset Expirey);
