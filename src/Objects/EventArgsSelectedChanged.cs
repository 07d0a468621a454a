/*
 * Event data holding one Selected flag, set at construction and read-only afterwards.
 */
using System;

namespace EvroTra.Objects
{
	public class EventArgsSelectedChanged : EventArgs
	{
		private bool _Selected;

		public EventArgsSelectedChanged(bool selected)
		{
            Selected = selected;
		}

		public bool Selected
		{
			get
			{
				return _Selected;
			}
			private set
			{
				_Selected = value;
			}
		}
	}
}
