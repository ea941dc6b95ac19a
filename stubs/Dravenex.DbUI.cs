// Stand-in for the maker's UI library (Dravenex.DbUI): the two event delegates that DBHandler raises.
using System;

namespace Dravenex.DbUI
{
	public delegate void EventTableChange(object sender, EventArgs e);
	public delegate void EventQueryChange(object sender, EventArgs e);
}
