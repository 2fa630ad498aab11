/*
 * Attribute that carries one settable HandlerType value named EventType.
 */
using System;

namespace Us.Mobile.CoreBase
{
    class HandleUpdateEventAttribute : Attribute
    {
        public HandleUpdateEventAttribute()
        {

        }
        public HandlerType EventType { get; set; }
    }
}
