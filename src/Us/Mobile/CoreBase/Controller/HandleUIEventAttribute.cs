/*
 * Attribute that carries a HandlerType and an integer classID as settable properties.
 */
using System;

namespace Us.Mobile.CoreBase.Controller
{
	class HandleUIEventAttribute : Attribute
	{
        public HandleUIEventAttribute()
        {

        }
		public HandlerType EventType  {get;set;}
        public int classID { get; set;}
	}

}
