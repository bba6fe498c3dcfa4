/*
 * Empty event data type; handlers get nothing beyond the event itself.
 */
using System;

namespace WelvaDex
{
    public class EventPrintDocumentArgs : EventArgs
    {
    }
}
