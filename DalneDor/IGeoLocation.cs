/*
 * Platform hook that sets a location from an untyped object argument.
 */
using System;

namespace DalneDor
{
    public interface IGeoLocation
    {
        void SetLocation(Object obj);
    }
}
