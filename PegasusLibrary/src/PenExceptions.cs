/*
 * Declares the library's internal exception hierarchy. PegasusPenException carries a
 * caller-supplied message, and its two subclasses supply fixed messages for no device found and
 * for an unexpected device response.
 */
using System;

namespace Pegasus.Library
{
    class PegasusPenException : ApplicationException
    {
        public PegasusPenException(String message)
            : base(message)
        {
        }
    }
    
    class PegasusDeviceNotConnectedException : PegasusPenException
    {
        public PegasusDeviceNotConnectedException()
            : base("Error: No compatible Pen Device was found.")
        {
        }
    }

    class PegasusDeviceNotRespondedException : PegasusPenException
    {
public PegasusDeviceNotRespondedException()
            : base("Error: The Pen device didn't respond as expected.")
        {
        }
     }
}
