using System;
namespace RemuxControls
{
    partial class SetupBar
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components;
        private void DisposeComponents()
        {
            if (components != null) 
                components.Dispose();
            GC.KeepAlive(this);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SetupBar));
            this.SetupBarMenuStrip = new System.Windows.Forms.MenuStrip();
            this.configurationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.loadReMuxConfigToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.SettingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ShowMessages = new System.Windows.Forms.ToolStripMenuItem();
            this.loggingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.offToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.level1ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.level2ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.level3ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.level4ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.level5ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.remoteControlToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.remuxAPIToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.characterCodeTableToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.CodeTableSelectorComboBox = new System.Windows.Forms.ToolStripComboBox();
            this.HelpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.SetupBarMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // SetupBarMenuStrip
            // 
            this.SetupBarMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.configurationToolStripMenuItem,
            this.SettingsToolStripMenuItem,
            this.HelpToolStripMenuItem});
            this.SetupBarMenuStrip.Location = new System.Drawing.Point(0, 0);
            this.SetupBarMenuStrip.Name = "SetupBarMenuStrip";
            this.SetupBarMenuStrip.Size = new System.Drawing.Size(215, 24);
            this.SetupBarMenuStrip.TabIndex = 0;
            this.SetupBarMenuStrip.Text = "menuStrip1";
            // 
            // configurationToolStripMenuItem
            // 
            this.configurationToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.loadReMuxConfigToolStripMenuItem});
            this.configurationToolStripMenuItem.Name = "configurationToolStripMenuItem";
            this.configurationToolStripMenuItem.Size = new System.Drawing.Size(84, 20);
            this.configurationToolStripMenuItem.Text = "Configuration";
            // 
            // loadReMuxConfigToolStripMenuItem
            // 
            this.loadReMuxConfigToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("loadReMuxConfigToolStripMenuItem.Image")));
            this.loadReMuxConfigToolStripMenuItem.Name = "loadReMuxConfigToolStripMenuItem";
            this.loadReMuxConfigToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.loadReMuxConfigToolStripMenuItem.Text = "Load  RMC Data file...";
            this.loadReMuxConfigToolStripMenuItem.Click += new System.EventHandler(this.loadReMuxConfigToolStripMenuItem_Click);
            // 
            // SettingsToolStripMenuItem
            // 
            this.SettingsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ShowMessages,
            this.loggingToolStripMenuItem,
            this.remoteControlToolStripMenuItem,
            this.remuxAPIToolStripMenuItem,
            this.characterCodeTableToolStripMenuItem});
            this.SettingsToolStripMenuItem.Name = "SettingsToolStripMenuItem";
            this.SettingsToolStripMenuItem.Size = new System.Drawing.Size(58, 20);
            this.SettingsToolStripMenuItem.Text = "Settings";
            // 
            // ShowMessages
            // 
            this.ShowMessages.Name = "ShowMessages";
            this.ShowMessages.Size = new System.Drawing.Size(179, 22);
            this.ShowMessages.Text = "Show Messages";
            this.ShowMessages.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ShowMessages_MouseDown);
            // 
            // loggingToolStripMenuItem
            // 
            this.loggingToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.offToolStripMenuItem,
            this.level1ToolStripMenuItem,
            this.level2ToolStripMenuItem,
            this.level3ToolStripMenuItem,
            this.level4ToolStripMenuItem,
            this.level5ToolStripMenuItem});
            this.loggingToolStripMenuItem.Name = "loggingToolStripMenuItem";
            this.loggingToolStripMenuItem.Size = new System.Drawing.Size(179, 22);
            this.loggingToolStripMenuItem.Text = "Logging";
            // 
            // offToolStripMenuItem
            // 
            this.offToolStripMenuItem.Name = "offToolStripMenuItem";
            this.offToolStripMenuItem.Size = new System.Drawing.Size(108, 22);
            this.offToolStripMenuItem.Text = "Off";
            this.offToolStripMenuItem.MouseDown += new System.Windows.Forms.MouseEventHandler(this.offToolStripMenuItem_MouseDown);
            // 
            // level1ToolStripMenuItem
            // 
            this.level1ToolStripMenuItem.Name = "level1ToolStripMenuItem";
            this.level1ToolStripMenuItem.Size = new System.Drawing.Size(108, 22);
            this.level1ToolStripMenuItem.Text = "Level 1";
            this.level1ToolStripMenuItem.MouseDown += new System.Windows.Forms.MouseEventHandler(this.level1ToolStripMenuItem_MouseDown);
            // 
            // level2ToolStripMenuItem
            // 
            this.level2ToolStripMenuItem.Name = "level2ToolStripMenuItem";
            this.level2ToolStripMenuItem.Size = new System.Drawing.Size(108, 22);
            this.level2ToolStripMenuItem.Text = "Level 2";
            this.level2ToolStripMenuItem.MouseDown += new System.Windows.Forms.MouseEventHandler(this.level2ToolStripMenuItem_MouseDown);
            // 
            // level3ToolStripMenuItem
            // 
            this.level3ToolStripMenuItem.Name = "level3ToolStripMenuItem";
            this.level3ToolStripMenuItem.Size = new System.Drawing.Size(108, 22);
            this.level3ToolStripMenuItem.Text = "Level 3";
            this.level3ToolStripMenuItem.MouseDown += new System.Windows.Forms.MouseEventHandler(this.level3ToolStripMenuItem_MouseDown);
            // 
            // level4ToolStripMenuItem
            // 
            this.level4ToolStripMenuItem.Name = "level4ToolStripMenuItem";
            this.level4ToolStripMenuItem.Size = new System.Drawing.Size(108, 22);
            this.level4ToolStripMenuItem.Text = "Level 4";
            this.level4ToolStripMenuItem.MouseDown += new System.Windows.Forms.MouseEventHandler(this.level4ToolStripMenuItem_MouseDown);
            // 
            // level5ToolStripMenuItem
            // 
            this.level5ToolStripMenuItem.Name = "level5ToolStripMenuItem";
            this.level5ToolStripMenuItem.Size = new System.Drawing.Size(108, 22);
            this.level5ToolStripMenuItem.Text = "Level 5";
            this.level5ToolStripMenuItem.MouseDown += new System.Windows.Forms.MouseEventHandler(this.level5ToolStripMenuItem_MouseDown);
            // 
            // remoteControlToolStripMenuItem
            // 
            this.remoteControlToolStripMenuItem.Name = "remoteControlToolStripMenuItem";
            this.remoteControlToolStripMenuItem.Size = new System.Drawing.Size(179, 22);
            this.remoteControlToolStripMenuItem.Text = "Remote Control...";
            this.remoteControlToolStripMenuItem.Click += new System.EventHandler(this.remoteControlToolStripMenuItem_Click);
            // 
            // remuxAPIToolStripMenuItem
            // 
            this.remuxAPIToolStripMenuItem.Name = "remuxAPIToolStripMenuItem";
            this.remuxAPIToolStripMenuItem.Size = new System.Drawing.Size(179, 22);
            this.remuxAPIToolStripMenuItem.Text = "Mux API...";
            this.remuxAPIToolStripMenuItem.Click += new System.EventHandler(this.remuxAPIToolStripMenuItem_Click);
            // 
            // characterCodeTableToolStripMenuItem
            // 
            this.characterCodeTableToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.CodeTableSelectorComboBox});
            this.characterCodeTableToolStripMenuItem.Name = "characterCodeTableToolStripMenuItem";
            this.characterCodeTableToolStripMenuItem.Size = new System.Drawing.Size(179, 22);
            this.characterCodeTableToolStripMenuItem.Text = "Character Code Table";
            // 
            // CodeTableSelectorComboBox
            // 
            this.CodeTableSelectorComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CodeTableSelectorComboBox.Name = "CodeTableSelectorComboBox";
            this.CodeTableSelectorComboBox.Size = new System.Drawing.Size(221, 21);
            this.CodeTableSelectorComboBox.SelectedIndexChanged += new System.EventHandler(this.CodeTableSelectorComboBox_SelectedIndexChanged);
            // 
            // HelpToolStripMenuItem
            // 
            this.HelpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.aboutToolStripMenuItem});
            this.HelpToolStripMenuItem.Name = "HelpToolStripMenuItem";
            this.HelpToolStripMenuItem.Size = new System.Drawing.Size(40, 20);
            this.HelpToolStripMenuItem.Text = "Help";
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.aboutToolStripMenuItem.Text = "About";
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // SetupBar
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.SetupBarMenuStrip);
            this.Name = "SetupBar";
            this.Size = new System.Drawing.Size(215, 24);
            this.SetupBarMenuStrip.ResumeLayout(false);
            this.SetupBarMenuStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.MenuStrip SetupBarMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem configurationToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem loadReMuxConfigToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem SettingsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ShowMessages;
        private System.Windows.Forms.ToolStripMenuItem loggingToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem offToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem level1ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem level2ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem level3ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem level4ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem level5ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem HelpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem remoteControlToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem characterCodeTableToolStripMenuItem;
        private System.Windows.Forms.ToolStripComboBox CodeTableSelectorComboBox;
        private System.Windows.Forms.ToolStripMenuItem remuxAPIToolStripMenuItem;

    }
}
