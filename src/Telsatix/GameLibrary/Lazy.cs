/*
 * Declares a parameterless delegate that returns a T value each time it is invoked.
 */
using System;
namespace Telsatix.GameLibrary
{
    public delegate T Lazy<T>();
}
