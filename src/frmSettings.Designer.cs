namespace G19_RSS_Reader
{
	partial class frmSettings
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSettings));
			this.panel2 = new System.Windows.Forms.Panel();
			this.btnSaveClose = new System.Windows.Forms.Button();
			this.panel1 = new System.Windows.Forms.Panel();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tpGeneral = new System.Windows.Forms.TabPage();
			this.pgGeneral = new System.Windows.Forms.PropertyGrid();
			this.tpRSSFeeds = new System.Windows.Forms.TabPage();
			this.panel3 = new System.Windows.Forms.Panel();
			this.btnDelChannel = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.txtNewCategory = new System.Windows.Forms.TextBox();
			this.btnAddCategory = new System.Windows.Forms.Button();
			this.btnDelCategory = new System.Windows.Forms.Button();
			this.label2 = new System.Windows.Forms.Label();
			this.lstCategories = new System.Windows.Forms.ListBox();
			this.lstAllRSSFeeds = new System.Windows.Forms.ListBox();
			this.label1 = new System.Windows.Forms.Label();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.pgEditRssFeed = new System.Windows.Forms.PropertyGrid();
			this.tpAddRSSFeed = new System.Windows.Forms.TabPage();
			this.btnClearNewChannel = new System.Windows.Forms.Button();
			this.btnAddNewChannel = new System.Windows.Forms.Button();
			this.label8 = new System.Windows.Forms.Label();
			this.chkRenderChannelImg = new System.Windows.Forms.CheckBox();
			this.label7 = new System.Windows.Forms.Label();
			this.txtNewChannelDisplayName = new System.Windows.Forms.TextBox();
			this.label6 = new System.Windows.Forms.Label();
			this.txtNewChannelUrl = new System.Windows.Forms.TextBox();
			this.tpGroups = new System.Windows.Forms.TabPage();
			this.btnDeleteGroup = new System.Windows.Forms.Button();
			this.btnAddGroup = new System.Windows.Forms.Button();
			this.btnAddCatToGroup = new System.Windows.Forms.Button();
			this.btnRemoveCatFromGroup = new System.Windows.Forms.Button();
			this.label5 = new System.Windows.Forms.Label();
			this.lstAvailableCatsForGroup = new System.Windows.Forms.ListBox();
			this.txtNewGroup = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.lstCatsInGroup = new System.Windows.Forms.ListBox();
			this.lstGroups = new System.Windows.Forms.ListBox();
			this.panel2.SuspendLayout();
			this.panel1.SuspendLayout();
			this.tabControl1.SuspendLayout();
			this.tpGeneral.SuspendLayout();
			this.tpRSSFeeds.SuspendLayout();
			this.panel3.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.tpAddRSSFeed.SuspendLayout();
			this.tpGroups.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.btnSaveClose);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel2.Location = new System.Drawing.Point(0, 439);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(972, 41);
			this.panel2.TabIndex = 5;
			// 
			// btnSaveClose
			// 
			this.btnSaveClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnSaveClose.Location = new System.Drawing.Point(885, 7);
			this.btnSaveClose.Name = "btnSaveClose";
			this.btnSaveClose.Size = new System.Drawing.Size(75, 23);
			this.btnSaveClose.TabIndex = 1;
			this.btnSaveClose.Text = "&Save &Close";
			this.btnSaveClose.UseVisualStyleBackColor = true;
			this.btnSaveClose.Click += new System.EventHandler(this.btnSaveClose_Click);
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.tabControl1);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(972, 439);
			this.panel1.TabIndex = 6;
			// 
			// tabControl1
			// 
			this.tabControl1.Controls.Add(this.tpGeneral);
			this.tabControl1.Controls.Add(this.tpRSSFeeds);
			this.tabControl1.Controls.Add(this.tpAddRSSFeed);
			this.tabControl1.Controls.Add(this.tpGroups);
			this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl1.Location = new System.Drawing.Point(0, 0);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(972, 439);
			this.tabControl1.TabIndex = 4;
			this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.PopulateRSSFeedsListbox);
			this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.PopulateGroupListboxes);
			// 
			// tpGeneral
			// 
			this.tpGeneral.BackColor = System.Drawing.SystemColors.Control;
			this.tpGeneral.Controls.Add(this.pgGeneral);
			this.tpGeneral.Location = new System.Drawing.Point(4, 22);
			this.tpGeneral.Name = "tpGeneral";
			this.tpGeneral.Padding = new System.Windows.Forms.Padding(3);
			this.tpGeneral.Size = new System.Drawing.Size(964, 413);
			this.tpGeneral.TabIndex = 0;
			this.tpGeneral.Text = "General";
			// 
			// pgGeneral
			// 
			this.pgGeneral.Dock = System.Windows.Forms.DockStyle.Left;
			this.pgGeneral.Location = new System.Drawing.Point(3, 3);
			this.pgGeneral.Name = "pgGeneral";
			this.pgGeneral.Size = new System.Drawing.Size(345, 407);
			this.pgGeneral.TabIndex = 1;
			// 
			// tpRSSFeeds
			// 
			this.tpRSSFeeds.Controls.Add(this.panel3);
			this.tpRSSFeeds.Controls.Add(this.splitter1);
			this.tpRSSFeeds.Controls.Add(this.pgEditRssFeed);
			this.tpRSSFeeds.Location = new System.Drawing.Point(4, 22);
			this.tpRSSFeeds.Name = "tpRSSFeeds";
			this.tpRSSFeeds.Padding = new System.Windows.Forms.Padding(3);
			this.tpRSSFeeds.Size = new System.Drawing.Size(964, 413);
			this.tpRSSFeeds.TabIndex = 1;
			this.tpRSSFeeds.Text = "RSS Feeds";
			this.tpRSSFeeds.UseVisualStyleBackColor = true;
			// 
			// panel3
			// 
			this.panel3.BackColor = System.Drawing.SystemColors.Control;
			this.panel3.Controls.Add(this.btnDelChannel);
			this.panel3.Controls.Add(this.groupBox1);
			this.panel3.Controls.Add(this.lstAllRSSFeeds);
			this.panel3.Controls.Add(this.label1);
			this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel3.Location = new System.Drawing.Point(351, 3);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(610, 407);
			this.panel3.TabIndex = 4;
			// 
			// btnDelChannel
			// 
			this.btnDelChannel.Location = new System.Drawing.Point(25, 381);
			this.btnDelChannel.Name = "btnDelChannel";
			this.btnDelChannel.Size = new System.Drawing.Size(166, 23);
			this.btnDelChannel.TabIndex = 3;
			this.btnDelChannel.Text = "Delete channel";
			this.btnDelChannel.UseVisualStyleBackColor = true;
			this.btnDelChannel.Click += new System.EventHandler(this.btnDelChannel_Click);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.txtNewCategory);
			this.groupBox1.Controls.Add(this.btnAddCategory);
			this.groupBox1.Controls.Add(this.btnDelCategory);
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.lstCategories);
			this.groupBox1.Location = new System.Drawing.Point(197, 19);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(398, 368);
			this.groupBox1.TabIndex = 2;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Categories";
			// 
			// txtNewCategory
			// 
			this.txtNewCategory.Location = new System.Drawing.Point(16, 284);
			this.txtNewCategory.Name = "txtNewCategory";
			this.txtNewCategory.Size = new System.Drawing.Size(136, 20);
			this.txtNewCategory.TabIndex = 4;
			this.txtNewCategory.KeyUp += new System.Windows.Forms.KeyEventHandler(this.txtNewCategory_KeyUp);
			// 
			// btnAddCategory
			// 
			this.btnAddCategory.Location = new System.Drawing.Point(158, 285);
			this.btnAddCategory.Name = "btnAddCategory";
			this.btnAddCategory.Size = new System.Drawing.Size(37, 23);
			this.btnAddCategory.TabIndex = 3;
			this.btnAddCategory.Text = "Add";
			this.btnAddCategory.UseVisualStyleBackColor = true;
			this.btnAddCategory.Click += new System.EventHandler(this.btnAddCategory_Click);
			// 
			// btnDelCategory
			// 
			this.btnDelCategory.Location = new System.Drawing.Point(16, 310);
			this.btnDelCategory.Name = "btnDelCategory";
			this.btnDelCategory.Size = new System.Drawing.Size(100, 23);
			this.btnDelCategory.TabIndex = 2;
			this.btnDelCategory.Text = "Delete selected";
			this.btnDelCategory.UseVisualStyleBackColor = true;
			this.btnDelCategory.Click += new System.EventHandler(this.btnDelCategory_Click);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(16, 26);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(179, 13);
			this.label2.TabIndex = 1;
			this.label2.Text = "The categories this group belongs to";
			// 
			// lstCategories
			// 
			this.lstCategories.FormattingEnabled = true;
			this.lstCategories.Location = new System.Drawing.Point(16, 41);
			this.lstCategories.Name = "lstCategories";
			this.lstCategories.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
			this.lstCategories.Size = new System.Drawing.Size(179, 238);
			this.lstCategories.TabIndex = 0;
			// 
			// lstAllRSSFeeds
			// 
			this.lstAllRSSFeeds.FormattingEnabled = true;
			this.lstAllRSSFeeds.Location = new System.Drawing.Point(25, 19);
			this.lstAllRSSFeeds.Name = "lstAllRSSFeeds";
			this.lstAllRSSFeeds.Size = new System.Drawing.Size(166, 355);
			this.lstAllRSSFeeds.TabIndex = 0;
			this.lstAllRSSFeeds.SelectedIndexChanged += new System.EventHandler(this.lstAllRSSFeeds_SelectedIndexChanged);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(49, 3);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(72, 13);
			this.label1.TabIndex = 1;
			this.label1.Text = "All RSS feeds";
			// 
			// splitter1
			// 
			this.splitter1.Location = new System.Drawing.Point(348, 3);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(3, 407);
			this.splitter1.TabIndex = 3;
			this.splitter1.TabStop = false;
			// 
			// pgEditRssFeed
			// 
			this.pgEditRssFeed.Dock = System.Windows.Forms.DockStyle.Left;
			this.pgEditRssFeed.Location = new System.Drawing.Point(3, 3);
			this.pgEditRssFeed.Name = "pgEditRssFeed";
			this.pgEditRssFeed.Size = new System.Drawing.Size(345, 407);
			this.pgEditRssFeed.TabIndex = 2;
			this.pgEditRssFeed.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.pgEditRssFeed_PropertyValueChanged);
			// 
			// tpAddRSSFeed
			// 
			this.tpAddRSSFeed.BackColor = System.Drawing.SystemColors.Control;
			this.tpAddRSSFeed.Controls.Add(this.btnClearNewChannel);
			this.tpAddRSSFeed.Controls.Add(this.btnAddNewChannel);
			this.tpAddRSSFeed.Controls.Add(this.label8);
			this.tpAddRSSFeed.Controls.Add(this.chkRenderChannelImg);
			this.tpAddRSSFeed.Controls.Add(this.label7);
			this.tpAddRSSFeed.Controls.Add(this.txtNewChannelDisplayName);
			this.tpAddRSSFeed.Controls.Add(this.label6);
			this.tpAddRSSFeed.Controls.Add(this.txtNewChannelUrl);
			this.tpAddRSSFeed.Location = new System.Drawing.Point(4, 22);
			this.tpAddRSSFeed.Name = "tpAddRSSFeed";
			this.tpAddRSSFeed.Size = new System.Drawing.Size(964, 413);
			this.tpAddRSSFeed.TabIndex = 2;
			this.tpAddRSSFeed.Text = "Add RSS Feed";
			// 
			// btnClearNewChannel
			// 
			this.btnClearNewChannel.Location = new System.Drawing.Point(22, 146);
			this.btnClearNewChannel.Name = "btnClearNewChannel";
			this.btnClearNewChannel.Size = new System.Drawing.Size(75, 23);
			this.btnClearNewChannel.TabIndex = 9;
			this.btnClearNewChannel.Text = "Clear";
			this.btnClearNewChannel.UseVisualStyleBackColor = true;
			this.btnClearNewChannel.Click += new System.EventHandler(this.btnClearNewChannel_Click);
			// 
			// btnAddNewChannel
			// 
			this.btnAddNewChannel.Location = new System.Drawing.Point(417, 146);
			this.btnAddNewChannel.Name = "btnAddNewChannel";
			this.btnAddNewChannel.Size = new System.Drawing.Size(75, 23);
			this.btnAddNewChannel.TabIndex = 8;
			this.btnAddNewChannel.Text = "Create";
			this.btnAddNewChannel.UseVisualStyleBackColor = true;
			this.btnAddNewChannel.Click += new System.EventHandler(this.btnAddNewChannel_Click);
			// 
			// label8
			// 
			this.label8.AutoSize = true;
			this.label8.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label8.Location = new System.Drawing.Point(285, 73);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(179, 13);
			this.label8.TabIndex = 7;
			this.label8.Text = "Leave empty to use it's default name";
			// 
			// chkRenderChannelImg
			// 
			this.chkRenderChannelImg.AutoSize = true;
			this.chkRenderChannelImg.Checked = true;
			this.chkRenderChannelImg.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkRenderChannelImg.Location = new System.Drawing.Point(179, 96);
			this.chkRenderChannelImg.Name = "chkRenderChannelImg";
			this.chkRenderChannelImg.Size = new System.Drawing.Size(169, 17);
			this.chkRenderChannelImg.TabIndex = 6;
			this.chkRenderChannelImg.Text = "Render Channel Image (if any)";
			this.chkRenderChannelImg.UseVisualStyleBackColor = true;
			// 
			// label7
			// 
			this.label7.AutoSize = true;
			this.label7.Location = new System.Drawing.Point(19, 73);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(157, 13);
			this.label7.TabIndex = 3;
			this.label7.Text = "Override display name (optional)";
			// 
			// txtNewChannelDisplayName
			// 
			this.txtNewChannelDisplayName.Location = new System.Drawing.Point(179, 70);
			this.txtNewChannelDisplayName.Name = "txtNewChannelDisplayName";
			this.txtNewChannelDisplayName.Size = new System.Drawing.Size(100, 20);
			this.txtNewChannelDisplayName.TabIndex = 2;
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(138, 47);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(29, 13);
			this.label6.TabIndex = 1;
			this.label6.Text = "URL";
			// 
			// txtNewChannelUrl
			// 
			this.txtNewChannelUrl.Location = new System.Drawing.Point(179, 44);
			this.txtNewChannelUrl.Name = "txtNewChannelUrl";
			this.txtNewChannelUrl.Size = new System.Drawing.Size(648, 20);
			this.txtNewChannelUrl.TabIndex = 0;
			// 
			// tpGroups
			// 
			this.tpGroups.BackColor = System.Drawing.SystemColors.Control;
			this.tpGroups.Controls.Add(this.btnDeleteGroup);
			this.tpGroups.Controls.Add(this.btnAddGroup);
			this.tpGroups.Controls.Add(this.btnAddCatToGroup);
			this.tpGroups.Controls.Add(this.btnRemoveCatFromGroup);
			this.tpGroups.Controls.Add(this.label5);
			this.tpGroups.Controls.Add(this.lstAvailableCatsForGroup);
			this.tpGroups.Controls.Add(this.txtNewGroup);
			this.tpGroups.Controls.Add(this.label4);
			this.tpGroups.Controls.Add(this.label3);
			this.tpGroups.Controls.Add(this.lstCatsInGroup);
			this.tpGroups.Controls.Add(this.lstGroups);
			this.tpGroups.Location = new System.Drawing.Point(4, 22);
			this.tpGroups.Name = "tpGroups";
			this.tpGroups.Size = new System.Drawing.Size(964, 413);
			this.tpGroups.TabIndex = 3;
			this.tpGroups.Text = "Groups";
			// 
			// btnDeleteGroup
			// 
			this.btnDeleteGroup.Location = new System.Drawing.Point(8, 366);
			this.btnDeleteGroup.Name = "btnDeleteGroup";
			this.btnDeleteGroup.Size = new System.Drawing.Size(139, 23);
			this.btnDeleteGroup.TabIndex = 10;
			this.btnDeleteGroup.Text = "Delete selected group";
			this.btnDeleteGroup.UseVisualStyleBackColor = true;
			this.btnDeleteGroup.Click += new System.EventHandler(this.btnDeleteGroup_Click);
			// 
			// btnAddGroup
			// 
			this.btnAddGroup.Location = new System.Drawing.Point(150, 337);
			this.btnAddGroup.Name = "btnAddGroup";
			this.btnAddGroup.Size = new System.Drawing.Size(37, 23);
			this.btnAddGroup.TabIndex = 9;
			this.btnAddGroup.Text = "Add";
			this.btnAddGroup.UseVisualStyleBackColor = true;
			this.btnAddGroup.Click += new System.EventHandler(this.btnAddGroup_Click);
			// 
			// btnAddCatToGroup
			// 
			this.btnAddCatToGroup.Location = new System.Drawing.Point(406, 189);
			this.btnAddCatToGroup.Name = "btnAddCatToGroup";
			this.btnAddCatToGroup.Size = new System.Drawing.Size(75, 23);
			this.btnAddCatToGroup.TabIndex = 8;
			this.btnAddCatToGroup.Text = "<<";
			this.btnAddCatToGroup.UseVisualStyleBackColor = true;
			this.btnAddCatToGroup.Click += new System.EventHandler(this.btnAddCatToGroup_Click);
			// 
			// btnRemoveCatFromGroup
			// 
			this.btnRemoveCatFromGroup.Location = new System.Drawing.Point(406, 141);
			this.btnRemoveCatFromGroup.Name = "btnRemoveCatFromGroup";
			this.btnRemoveCatFromGroup.Size = new System.Drawing.Size(75, 23);
			this.btnRemoveCatFromGroup.TabIndex = 7;
			this.btnRemoveCatFromGroup.Text = ">>";
			this.btnRemoveCatFromGroup.UseVisualStyleBackColor = true;
			this.btnRemoveCatFromGroup.Click += new System.EventHandler(this.btnRemoveCatFromGroup_Click);
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(500, 15);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(102, 13);
			this.label5.TabIndex = 6;
			this.label5.Text = "Available categories";
			// 
			// lstAvailableCatsForGroup
			// 
			this.lstAvailableCatsForGroup.FormattingEnabled = true;
			this.lstAvailableCatsForGroup.Location = new System.Drawing.Point(494, 31);
			this.lstAvailableCatsForGroup.Name = "lstAvailableCatsForGroup";
			this.lstAvailableCatsForGroup.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
			this.lstAvailableCatsForGroup.Size = new System.Drawing.Size(150, 329);
			this.lstAvailableCatsForGroup.TabIndex = 5;
			this.lstAvailableCatsForGroup.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.lstAvailableCatsForGroup_MouseDoubleClick);
			// 
			// txtNewGroup
			// 
			this.txtNewGroup.Location = new System.Drawing.Point(8, 340);
			this.txtNewGroup.Name = "txtNewGroup";
			this.txtNewGroup.Size = new System.Drawing.Size(139, 20);
			this.txtNewGroup.TabIndex = 4;
			this.txtNewGroup.KeyUp += new System.Windows.Forms.KeyEventHandler(this.txtNewGroup_KeyUp);
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(263, 15);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(141, 13);
			this.label4.TabIndex = 3;
			this.label4.Text = "Categories in selected group";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(48, 15);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(41, 13);
			this.label3.TabIndex = 2;
			this.label3.Text = "Groups";
			// 
			// lstCatsInGroup
			// 
			this.lstCatsInGroup.FormattingEnabled = true;
			this.lstCatsInGroup.Location = new System.Drawing.Point(231, 31);
			this.lstCatsInGroup.Name = "lstCatsInGroup";
			this.lstCatsInGroup.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
			this.lstCatsInGroup.Size = new System.Drawing.Size(164, 329);
			this.lstCatsInGroup.TabIndex = 1;
			this.lstCatsInGroup.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.lstCatsInGroup_MouseDoubleClick);
			// 
			// lstGroups
			// 
			this.lstGroups.DisplayMember = "Name";
			this.lstGroups.FormattingEnabled = true;
			this.lstGroups.Location = new System.Drawing.Point(8, 31);
			this.lstGroups.Name = "lstGroups";
			this.lstGroups.Size = new System.Drawing.Size(179, 303);
			this.lstGroups.TabIndex = 0;
			this.lstGroups.ValueMember = "Name";
			this.lstGroups.SelectedIndexChanged += new System.EventHandler(this.lstGroups_SelectedIndexChanged);
			// 
			// frmSettings
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(972, 480);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.panel2);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "frmSettings";
			this.Text = "Preferences";
			this.Load += new System.EventHandler(this.frmSettings_Load);
			this.panel2.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.tabControl1.ResumeLayout(false);
			this.tpGeneral.ResumeLayout(false);
			this.tpRSSFeeds.ResumeLayout(false);
			this.panel3.ResumeLayout(false);
			this.panel3.PerformLayout();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.tpAddRSSFeed.ResumeLayout(false);
			this.tpAddRSSFeed.PerformLayout();
			this.tpGroups.ResumeLayout(false);
			this.tpGroups.PerformLayout();
			this.ResumeLayout(false);
		}

		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Button btnSaveClose;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tpGeneral;
		private System.Windows.Forms.PropertyGrid pgGeneral;
		private System.Windows.Forms.TabPage tpRSSFeeds;
		private System.Windows.Forms.PropertyGrid pgEditRssFeed;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ListBox lstAllRSSFeeds;
		private System.Windows.Forms.TabPage tpAddRSSFeed;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.Splitter splitter1;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.TextBox txtNewCategory;
		private System.Windows.Forms.Button btnAddCategory;
		private System.Windows.Forms.Button btnDelCategory;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ListBox lstCategories;
		private System.Windows.Forms.TabPage tpGroups;
		private System.Windows.Forms.Button btnAddCatToGroup;
		private System.Windows.Forms.Button btnRemoveCatFromGroup;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.ListBox lstAvailableCatsForGroup;
		private System.Windows.Forms.TextBox txtNewGroup;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.ListBox lstCatsInGroup;
		private System.Windows.Forms.ListBox lstGroups;
		private System.Windows.Forms.Button btnDeleteGroup;
		private System.Windows.Forms.Button btnAddGroup;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.TextBox txtNewChannelDisplayName;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.TextBox txtNewChannelUrl;
		private System.Windows.Forms.CheckBox chkRenderChannelImg;
		private System.Windows.Forms.Button btnClearNewChannel;
		private System.Windows.Forms.Button btnAddNewChannel;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Button btnDelChannel;
	}
}
