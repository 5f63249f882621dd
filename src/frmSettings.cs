/*
 * Edits the program's configuration through shared singletons: SettingsMgr in a property grid, the
 * StoredChannelMgr channels and their categories, and the GroupMgr groups of categories. Each tab
 * change rebuilds the feed list and the group lists from the managers, and picking a feed or a
 * group then fills the lists that depend on it. Most edits are written to disk at once with
 * SaveToHD or SaveGroupsToHD, while the General tab is saved only by Save & Close. The feed list's
 * index is used directly as an index into StoredChannelMgr.Instance.Channels, so both must keep
 * the same order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Reflection;

namespace G19_RSS_Reader
{
	public partial class frmSettings : Form
	{
		/// <summary>
		/// The channel picked in lstAllRSSFeeds, or null when none is selected; the category
		/// handlers check it before touching Categories.
		/// </summary>
		private StoredChannel SelectedStoredChannel;

		public frmSettings()
		{
			InitializeComponent();
		}

		private void button4_Click(object sender, EventArgs e)
		{

		}

		/// <summary>
		/// The grid edits the settings singleton in place, so changes take effect before they are
		/// saved; the title shows the entry assembly's version.
		/// </summary>
		private void frmSettings_Load(object sender, EventArgs e)
		{
			pgGeneral.SelectedObject = SettingsMgr.Instance;
			this.Text = "Preferences - Version " + Assembly.GetEntryAssembly().GetName().Version;
		}

		/// <summary>
		/// The list is rebuilt each time a tab is selected, so channels added on the Add RSS Feed
		/// tab appear here. (Not on the page's Enter: Mono raises it on every focus move inside the
		/// page, which would drop the selection.)
		/// </summary>
		private void PopulateRSSFeedsListbox(object sender, EventArgs e)
		{
			lstAllRSSFeeds.Items.Clear();

			foreach (StoredChannel sc in StoredChannelMgr.Instance.Channels)
			{
				// Items are the StoredChannel objects themselves, shown by their ToString text, so
				// SelectedItem can be cast back for delete and save.
				lstAllRSSFeeds.Items.Add(sc);
			}
		}

		private void lstAllRSSFeeds_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The index works only because the list was filled from Channels in the same order; a
			// channel added later shows up only after the next tab change rebuilds the list.
			if (lstAllRSSFeeds.SelectedIndex != -1)
			{
				// Take the selected item from the channel list
				this.SelectedStoredChannel = StoredChannelMgr.Instance.Channels[lstAllRSSFeeds.SelectedIndex];

				// Present it for editing in the property grid
				pgEditRssFeed.SelectedObject = SelectedStoredChannel;

				// Update the category listbox with the data
				PopulateCategoryListbox();
			}
			else
			{
				this.SelectedStoredChannel = null;
				pgEditRssFeed.SelectedObject = null;
				lstCategories.Items.Clear();
			}
		}

		private void btnAddCategory_Click(object sender, EventArgs e)
		{
			if (SelectedStoredChannel != null)
			{
				// Does nothing without a selected channel; the text box is cleared after any
				// attempt, even an ignored duplicate.
				AddCategory(txtNewCategory.Text);
				txtNewCategory.Clear();
			}
		}

		/// <summary>
		/// Callers must have set SelectedStoredChannel, because a null channel would throw here.
		/// </summary>
		private void PopulateCategoryListbox()
		{
			lstCategories.Items.Clear();

			foreach (String s in SelectedStoredChannel.Categories)
			{
				lstCategories.Items.Add(s);
			}
		}

		private void btnDelCategory_Click(object sender, EventArgs e)
		{
			if (lstCategories.SelectedItems.Count > 0)
			{
				if (MessageBox.Show("Really delete the selected categories from this channel?", "Confirmation", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == System.Windows.Forms.DialogResult.Yes)
				{
					// Only the channel's list is changed while SelectedItems is enumerated; the
					// listbox is rebuilt afterwards and the channel is saved once.
					foreach (String s in lstCategories.SelectedItems)
					{
						this.SelectedStoredChannel.Categories.Remove(s);
					}

					PopulateCategoryListbox();
					this.SelectedStoredChannel.SaveToHD();
				}
			}
			else
			{
				MessageBox.Show("Please select one ore more categories to delete", "Nothing to delete", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}

		/// <summary>
		/// Empty text and names already in Categories are ignored, with no save and no new list
		/// entry; for example, adding "News" twice leaves one entry. A single space is not empty
		/// and is added.
		/// </summary>
		private void AddCategory(string category)
		{
			if (category != String.Empty)
			{
				if (!SelectedStoredChannel.Categories.Contains(category))
				{
					SelectedStoredChannel.Categories.Add(category);
					SelectedStoredChannel.SaveToHD();
					lstCategories.Items.Add(category);
				}
			}
		}

		private void txtNewCategory_KeyUp(object sender, KeyEventArgs e)
		{
			// Return does the same as the Add button, including the check for a selected channel.
			if (e.KeyCode == Keys.Return && SelectedStoredChannel != null)
			{
				AddCategory(txtNewCategory.Text);
				txtNewCategory.Clear();
			}
		}

		private void PopulateGroupListboxes(object sender, EventArgs e)
		{
			// Group objects are listed and shown by Name (DisplayMember). Until a group is picked,
			// the available list holds every unique category.
			lstGroups.Items.Clear();

			// Populate the groups list
			foreach (Group g in GroupMgr.Instance.Groups)
			{
				lstGroups.Items.Add(g);
			}

			// Fill the available cats listbox with all unique categories
			List<string> uc = GroupMgr.Instance.GetAllUniqueCategories();

			lstAvailableCatsForGroup.Items.Clear();

			foreach (string item in uc)
			{
				lstAvailableCatsForGroup.Items.Add(item);
			}
		}

		private void lstGroups_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (lstGroups.SelectedIndex != -1)
			{
				// Splits all categories into two lists: with all = {a, b, c} and a group holding
				// {b}, the left list shows b and the right list shows a and c.
				List<string> allCats = GroupMgr.Instance.GetAllUniqueCategories();

				// Fill the lstCatsInGroup listbox with categories in the selected group
				lstCatsInGroup.Items.Clear();

				Group selectedGroup = (Group)lstGroups.Items[lstGroups.SelectedIndex];

				foreach (string item in selectedGroup.Categories)
				{
					lstCatsInGroup.Items.Add(item);
				}

				// Clear the lstAvailableCatsForGroup list and fill it with cats that are not in the selected group
				lstAvailableCatsForGroup.Items.Clear();

				foreach (string item in allCats)
				{
					if (!selectedGroup.Categories.Contains(item))
					{
						lstAvailableCatsForGroup.Items.Add(item);
					}
				}
			}
		}

		private void txtNewGroup_KeyUp(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
				// The sender and args are not used by btnAddGroup_Click, so null is passed.
				btnAddGroup_Click(null, null);
			}
		}

		private void btnAddGroup_Click(object sender, EventArgs e)
		{
			if (txtNewGroup.Text != String.Empty)
			{
				// Group names must be unique by exact string match; a duplicate or empty name is
				// silently ignored and the text stays in the box.
				if (GroupMgr.Instance.Groups.Find(new Predicate<Group>(g => g.Name == txtNewGroup.Text)) == null)
				{
					Group ng = new Group(txtNewGroup.Text);

					GroupMgr.Instance.Groups.Add(ng);
					GroupMgr.Instance.SaveGroupsToHD();
					lstGroups.Items.Add(ng);
					txtNewGroup.Clear();
				}
			}
		}

		private void btnDeleteGroup_Click(object sender, EventArgs e)
		{
			if (lstGroups.SelectedIndex != -1)
			{
				if (MessageBox.Show("Really delete the selected group?", "Confirmation", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == System.Windows.Forms.DialogResult.Yes)
				{
					// The model object is removed by reference first, then the same item is
					// removed from the listbox by its index.
					GroupMgr.Instance.Groups.Remove((Group)lstGroups.SelectedItem);
					GroupMgr.Instance.SaveGroupsToHD();
					lstGroups.Items.RemoveAt(lstGroups.SelectedIndex);
				}
			}
			else
			{
				MessageBox.Show("Please select a group to delete", "Nothing to delete", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}

		private void btnRemoveCatFromGroup_Click(object sender, EventArgs e)
		{
			if (lstGroups.SelectedIndex != -1)
			{
				List<string> itemsToRem = new List<string>();

				// Removing from SelectedItems while looping over it would change the collection,
				// so the items are collected here and removed after the loop. The group is found
				// by comparing Name with the selected item's ToString text.
				foreach (string s in lstCatsInGroup.SelectedItems)
				{
					itemsToRem.Add(s);
					lstAvailableCatsForGroup.Items.Add(s);
					GroupMgr.Instance.Groups.Find(g => g.Name == lstGroups.SelectedItem.ToString()).Categories.Remove(s);
					GroupMgr.Instance.SaveGroupsToHD();
				}

				foreach (string s in itemsToRem)
				{
					lstCatsInGroup.Items.Remove(s);
				}

				GroupMgr.Instance.SaveGroupsToHD();
			}
			else
			{
				MessageBox.Show("Please select a group first", "No group selected", MessageBoxButtons.OK, MessageBoxIcon.Stop);
			}
		}

		private void btnAddCatToGroup_Click(object sender, EventArgs e)
		{
			if (lstGroups.SelectedIndex != -1)
			{
				List<string> itemsToRem = new List<string>();

				// Mirror of the remove handler: each selected category goes into the group and its
				// list, and is removed from the available list after the loop.
				foreach (string s in lstAvailableCatsForGroup.SelectedItems)
				{
					itemsToRem.Add(s);
					lstCatsInGroup.Items.Add(s);
					GroupMgr.Instance.Groups.Find(g => g.Name == lstGroups.SelectedItem.ToString()).Categories.Add(s);
				}

				foreach (string s in itemsToRem)
				{
					lstAvailableCatsForGroup.Items.Remove(s);
				}

				GroupMgr.Instance.SaveGroupsToHD();
			}
			else
			{
				MessageBox.Show("Please select a group first", "No group selected", MessageBoxButtons.OK, MessageBoxIcon.Stop);
			}
		}

		private void lstCatsInGroup_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			// A double-click moves the selected categories, just as the >> button does.
			btnRemoveCatFromGroup_Click(null, null);
		}

		private void lstAvailableCatsForGroup_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			btnAddCatToGroup_Click(null, null);
		}

		private void btnClearNewChannel_Click(object sender, EventArgs e)
		{
			txtNewChannelUrl.Clear();
			txtNewChannelDisplayName.Clear();
		}

		private void btnAddNewChannel_Click(object sender, EventArgs e)
		{
			bool wasSuccessful;
			// The outcome comes back only through the out flag; the new channel is not added to
			// lstAllRSSFeeds here. The inputs are cleared in both cases, so a failed URL must be
			// typed again.
			StoredChannel.CreateNew(txtNewChannelUrl.Text, txtNewChannelDisplayName.Text, chkRenderChannelImg.Checked, out wasSuccessful);

			if (wasSuccessful)
			{
				MessageBox.Show("The new channel was successfully added.", "Success", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			else
			{
				MessageBox.Show("Something went wrong. Check your URL and make sure that you are connected to the internet.", "Failure", MessageBoxButtons.OK, MessageBoxIcon.Stop);
			}

			btnClearNewChannel_Click(null, null);
		}

		private void btnDelChannel_Click(object sender, EventArgs e)
		{
			if (lstAllRSSFeeds.SelectedIndex != -1)
			{
				if (MessageBox.Show("Really delete the selected channel? This also deletes all of the selected channel's specific settings.", "Confirmation", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == System.Windows.Forms.DialogResult.Yes)
				{
					// Deletion touches three places: the stored channel list, the live RSS channel
					// whose ChannelOptions is this same object (Remove(null) just returns false if
					// none matches), and the group copy, which is rebuilt; the channel's XML file
					// is deleted last.
					StoredChannel selItm = (StoredChannel)lstAllRSSFeeds.SelectedItem;
					StoredChannelMgr.Instance.Channels.Remove(selItm);
					RSSMgr.Instance.Channels.Remove(RSSMgr.Instance.Channels.Find(c => c.ChannelOptions == selItm));
					// The LCD shows the grouped channels, a copy that is rebuilt here.
					GroupMgr.Instance.AssignGroup();
					File.Delete(selItm.FullPathToXMLFile);
					lstAllRSSFeeds.Items.RemoveAt(lstAllRSSFeeds.SelectedIndex);
				}
			}
			else
			{
				MessageBox.Show("Please select a channel to delete", "Nothing to delete", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}

		private void pgEditRssFeed_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
		{
			// The grid has already changed the object in place; this writes it to disk after every
			// single property edit.
			if (lstAllRSSFeeds.SelectedIndex != -1)
			{
				((StoredChannel)lstAllRSSFeeds.SelectedItem).SaveToHD();
			}
		}

		private void btnSaveClose_Click(object sender, EventArgs e)
		{
			// Settings changed on the General tab are written here, before the form closes.
			SettingsMgr.Instance.Save();
			this.Close();
		}
	}
}
