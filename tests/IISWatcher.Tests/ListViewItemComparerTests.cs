/*
 * Sorts a details-view ListView by column 0 with ListViewItemComparer and checks the order that
 * results. It covers text order and numeric order, each ascending and descending, and where an
 * empty cell lands.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

public class ListViewItemComparerTests
{
	static string[] Sorted(string[] rows, ListViewItemComparer comparer)
	{
		using (Form form = new Form())
		{
			ListView list = new ListView { View = View.Details };
			list.Columns.Add("value");
			form.Controls.Add(list);
			// Reading Handle creates the native control before the items are added and sorted; the
			// assert only confirms that it was created.
			Assert.NotEqual(System.IntPtr.Zero, list.Handle);
			foreach (string row in rows)
				list.Items.Add(row);
			list.ListViewItemSorter = comparer;
			list.Sort();
			return list.Items.Cast<ListViewItem>().Select(item => item.Text).ToArray();
		}
	}

	[Fact]
	public void SortsAsTextOrAsNumbersEitherWay()
	{
		string[] numbers = { "10", "9", "100", "5", "42", "7", "3", "88" };
		// Without a third argument, values compare as text, so "100" comes before "3"; false
		// reverses the order.
		Assert.Equal(new[] { "10", "100", "3", "42", "5", "7", "88", "9" }, Sorted(numbers, new ListViewItemComparer(0, true)));
		Assert.Equal(new[] { "9", "88", "7", "5", "42", "3", "100", "10" }, Sorted(numbers, new ListViewItemComparer(0, false)));
		Assert.Equal(new[] { "3", "5", "7", "9", "10", "42", "88", "100" }, Sorted(numbers, new ListViewItemComparer(0, true, 1)));
		Assert.Equal(new[] { "100", "88", "42", "10", "9", "7", "5", "3" }, Sorted(numbers, new ListViewItemComparer(0, false, 1)));
		// Numeric order puts the empty cell after every number when ascending and first when
		// descending.
		Assert.Equal(new[] { "1", "2", "3", "" }, Sorted(new[] { "2", "", "1", "3" }, new ListViewItemComparer(0, true, 1)));
		Assert.Equal(new[] { "", "3", "2", "1" }, Sorted(new[] { "2", "", "1", "3" }, new ListViewItemComparer(0, false, 1)));
	}
}
