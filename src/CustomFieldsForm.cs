/*
 * Dialog that edits a caller-owned list of custom fields through a bound grid, so edits land
 * directly in that list. A panel of links offers up to 30 recent keys, ranked by their stored
 * number, and a click adds a row with that key. An optional box shows a PHP template snippet for
 * the current row's key and is refreshed on cell changes, clicks and key presses. The form grows
 * or shrinks to show or hide that box, with anchors suspended during the resize. Closing the form
 * commits any pending cell edit into the list.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;

namespace WordpressPlugin
{
	public class CustomFieldsForm : Form
    {
        /// <summary>
        /// Temporarily pins the given controls to the top-left and restores each saved anchor on
        /// Dispose, so a change to the form's size neither moves nor stretches them. Null entries
        /// are skipped in both directions.
        /// </summary>
        class AnchorSuspension : IDisposable
        {
            private Control[] _controls;

            private readonly AnchorStyles[] _anchorStyles;

            public AnchorSuspension(params Control[] controls)
            {
                _anchorStyles = new AnchorStyles[controls.Length];
                _controls = controls;
                for (int n = 0; n < _controls.Length; ++n)
                {
                    Control instance = _controls[n];
                    if (instance != null)
                    {
                        // Each original anchor is saved before it is overwritten, at the same
                        // index, so Dispose can restore it.
                        _anchorStyles[n] = instance.Anchor;
                        instance.Anchor = AnchorStyles.Left | AnchorStyles.Top;
                    }
                }
            }

            public void Dispose()
            {
                Control[] controls = _controls;
                // Clearing the field first makes a second Dispose a no-op.
                _controls = null;
                if (controls != null)
                    for (int i = 0; i < controls.Length; ++i)
                    {
                        Control instance = controls[i];
                        if (instance != null)
                            instance.Anchor = _anchorStyles[i];
                    }
            }
        }

        private System.Windows.Forms.DataGridView dataGridViewFields;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanelRecent;
        private System.Windows.Forms.TextBox textBoxPHPCode;
        private System.Windows.Forms.CheckBox checkBoxPHP;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;

        private System.ComponentModel.IContainer components = null;

		public CustomFieldsForm()
		{
			InitializeComponent();
		}

		public CustomFieldsForm(BindingList<CustomField> customFields)
		{
			InitializeComponent();
			SetupDataGridView(customFields);

            int i = 0;
            // Entries are copied and sorted by value, largest first, because the comparison runs
            // nextPair against firstPair. For example, {a:2, b:5} yields b, then a.
            List<KeyValuePair<string, int>> sortedList = new List<KeyValuePair<string, int>>(CustomFieldsPlugin.RecentCustomFields);
            sortedList.Sort((firstPair, nextPair) => { return nextPair.Value.CompareTo(firstPair.Value); });
            foreach (KeyValuePair<string, int> kp in sortedList)
            {
                LinkLabel ll = new LinkLabel();
                ll.AutoSize = true;
                ll.Text = kp.Key;
                ll.ForeColor = System.Drawing.Color.RoyalBlue;
                ll.Click += new EventHandler(ll_Click);
                this.flowLayoutPanelRecent.Controls.Add(ll);
                // Pre-increment stops the loop right after the 30th link is added, so at most 30
                // keys appear.
                if(++i==30)
                {
                    break;
                }
            }
		}

		/// <summary>
		/// Columns are generated from CustomField's properties when the data source is set, so the
		/// indexes below follow that generation order. UpdatePHPCode also reads the key from index
		/// 1 and expects three cells, so both places depend on that order.
		/// </summary>
		private void SetupDataGridView(BindingList<CustomField> customFields)
		{
			// Automatically generate the DataGridView columns.
			this.dataGridViewFields.AutoGenerateColumns = true;
			this.dataGridViewFields.AllowUserToAddRows = true;
			this.dataGridViewFields.AllowUserToDeleteRows = true;
            this.dataGridViewFields.EditMode = DataGridViewEditMode.EditOnEnter;

			// Set up the data source.
			this.dataGridViewFields.DataSource = customFields;

            this.dataGridViewFields.Columns[0].ReadOnly = true;
            this.dataGridViewFields.Columns[0].Visible = false;
            this.dataGridViewFields.Columns[2].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
        }

        /// <summary>
        /// Adding to the bound list makes the grid show a new row, with the clicked key and an
        /// empty value.
        /// </summary>
        void ll_Click(object sender, EventArgs e)
        {
            CustomField cf = new CustomField();
            cf.Key = ((LinkLabel)sender).Text;
            cf.Value = "";

            ((BindingList<CustomField>)this.dataGridViewFields.DataSource).Add(cf);
        }

        private void CustomFieldsForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Commits a cell still being edited into the bound list, so the last typed value is
            // kept when the dialog closes.
            this.dataGridViewFields.EndEdit();
        }

        private void checkBoxPHP_CheckedChanged(object sender, EventArgs e)
        {
            // When checked, the form grows to end 10 pixels below the text box. When unchecked, it
            // is cut to just above the text box, which hides it. Suspending anchors keeps the
            // bottom-anchored box and checkbox in place and stops the grid from stretching during
            // that resize.
            using (AnchorSuspension anchorSuspension = new AnchorSuspension(dataGridViewFields, checkBoxPHP, textBoxPHPCode))
            {
                if (this.checkBoxPHP.Checked)
                    this.ClientSize = new System.Drawing.Size(ClientSize.Width, textBoxPHPCode.Bottom + 10);
                else
                    this.ClientSize = new System.Drawing.Size(ClientSize.Width, textBoxPHPCode.Top - 1);

                UpdatePHPCode();
            }
        }

        private void dataGridViewFields_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            UpdatePHPCode();
        }

        /// <summary>
        /// The key is quoted as the meta key, and a PHP variable name is made by removing spaces
        /// and lowercasing. For example, 'My Field' gives $myfield. With no current row, or a null
        /// key cell, both parts are empty.
        /// </summary>
        private void UpdatePHPCode()
        {
            string keyField = "";
            if (dataGridViewFields.CurrentRow != null)
                if (dataGridViewFields.CurrentRow.Cells.Count == 3 && dataGridViewFields.CurrentRow.Cells[1].Value != null)
                    keyField = dataGridViewFields.CurrentRow.Cells[1].Value.ToString();
            textBoxPHPCode.Text = String.Format(@"<?php ${1} = get_post_meta($post->ID, '{0}', true); ?>
<?php if(${1}) echo ${1}; ?>", keyField, keyField.Replace(" ", "").ToLower());
        }

        private void dataGridViewFields_CurrentCellChanged(object sender, EventArgs e)
        {
            UpdatePHPCode();
        }

        private void dataGridViewFields_KeyPress(object sender, KeyPressEventArgs e)
        {
            UpdatePHPCode();
        }

        /// <summary>
        /// Setting DialogResult to OK before Close lets the caller tell OK apart from Cancel, which
        /// gets its result from the designer setting.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CustomFieldsForm));
            this.dataGridViewFields = new System.Windows.Forms.DataGridView();
            this.flowLayoutPanelRecent = new System.Windows.Forms.FlowLayoutPanel();
            this.textBoxPHPCode = new System.Windows.Forms.TextBox();
            this.checkBoxPHP = new System.Windows.Forms.CheckBox();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewFields)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridViewFields
            // 
            this.dataGridViewFields.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridViewFields.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewFields.Location = new System.Drawing.Point(2, 68);
            this.dataGridViewFields.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.dataGridViewFields.Name = "dataGridViewFields";
            this.dataGridViewFields.Size = new System.Drawing.Size(563, 110);
            this.dataGridViewFields.TabIndex = 0;
            this.dataGridViewFields.CurrentCellChanged += new System.EventHandler(this.dataGridViewFields_CurrentCellChanged);
            this.dataGridViewFields.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.dataGridViewFields_KeyPress);
            this.dataGridViewFields.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewFields_CellContentClick);
            // 
            // flowLayoutPanelRecent
            // 
            this.flowLayoutPanelRecent.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.flowLayoutPanelRecent.Location = new System.Drawing.Point(2, 0);
            this.flowLayoutPanelRecent.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.flowLayoutPanelRecent.Name = "flowLayoutPanelRecent";
            this.flowLayoutPanelRecent.Size = new System.Drawing.Size(563, 67);
            this.flowLayoutPanelRecent.TabIndex = 1;
            // 
            // textBoxPHPCode
            // 
            this.textBoxPHPCode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.textBoxPHPCode.Location = new System.Drawing.Point(16, 263);
            this.textBoxPHPCode.Multiline = true;
            this.textBoxPHPCode.Name = "textBoxPHPCode";
            this.textBoxPHPCode.Size = new System.Drawing.Size(536, 87);
            this.textBoxPHPCode.TabIndex = 3;
            // 
            // checkBoxPHP
            // 
            this.checkBoxPHP.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.checkBoxPHP.AutoSize = true;
            this.checkBoxPHP.Location = new System.Drawing.Point(12, 218);
            this.checkBoxPHP.Name = "checkBoxPHP";
            this.checkBoxPHP.Size = new System.Drawing.Size(307, 25);
            this.checkBoxPHP.TabIndex = 4;
            this.checkBoxPHP.Text = "Show PHP code for Wordpress template";
            this.checkBoxPHP.UseVisualStyleBackColor = true;
            this.checkBoxPHP.CheckedChanged += new System.EventHandler(this.checkBoxPHP_CheckedChanged);
            // 
            // buttonOK
            // 
            this.buttonOK.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.buttonOK.Location = new System.Drawing.Point(396, 222);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 5;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonCancel.Location = new System.Drawing.Point(477, 222);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 6;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // CustomFieldsForm
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(564, 256);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.checkBoxPHP);
            this.Controls.Add(this.textBoxPHPCode);
            this.Controls.Add(this.flowLayoutPanelRecent);
            this.Controls.Add(this.dataGridViewFields);
            this.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.Name = "CustomFieldsForm";
            this.Text = "Add custom fields";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CustomFieldsForm_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewFields)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
