using System;
using System.Windows.Forms;

namespace FeedGarner.src
{
	/// <summary>
	/// A list box whose SetSelected raises SelectedIndexChanged even when the row was already
	/// selected, as the list boxes' selection handlers expect when they reselect a row to rebuild
	/// the lists; Mono's ListBox raises it only when the selection changes.
	/// </summary>
	public class SelectionListBox : ListBox
	{
		public new void SetSelected(int index, bool value)
		{
			bool unchanged = value && this.GetSelected(index);
			base.SetSelected(index, value);
			if (unchanged)
			{
				this.OnSelectedIndexChanged(EventArgs.Empty);
			}
		}
	}
}
