namespace DBFView
{
    using System;
    using System.Data;
    using System.Linq;
    using System.Windows.Forms;

    /// <summary>
    /// Chooses the columns and conditions of a table's query. One grid row per schema row: select,
    /// operation and value, then the schema row's own columns (see FilterSchema).
    /// </summary>
    public partial class FormFilter : Form
    {
        /// <summary>
        /// The instance handed in through the ref; OK refills it, Cancel leaves it as it was.
        /// </summary>
        private TableFilters tableFilters;

        public FormFilter(String table, DataTable schema, ref TableFilters filters)
        {
            if (filters == null)
            {
                filters = new TableFilters();
            }
            tableFilters = filters;

            InitializeComponent();
            this.Text = "Filter " + table;
            // Made before any cell is edited: Mono makes it on the first edit of a combo cell, and
            // the grid's rebinding then ends that edit.
            this.BindingContext = new BindingContext();

            foreach (DataColumn column in schema.Columns)
            {
                dataGridViewFilter.Columns.Add(column.ColumnName, column.ColumnName);
                dataGridViewFilter.Columns[column.ColumnName].ReadOnly = true;
            }

            foreach (DataRow row in schema.Rows)
            {
                // A row starts from the filter saved for its column, else selected with "=".
                ColumnFilter filter;
                tableFilters.TryGetValue(row[FilterSchema.name].ToString(), out filter);
                var cells = new object[] { filter?.select ?? true, filter?.filterOperation ?? "=", filter?.filterValue };
                dataGridViewFilter.Rows.Add(cells.Concat(row.ItemArray).ToArray());
            }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            dataGridViewFilter.EndEdit();
            tableFilters.Clear();
            tableFilters.allSelected = true;

            foreach (DataGridViewRow row in dataGridViewFilter.Rows)
            {
                var filter = new ColumnFilter
                {
                    name = row.Cells[FilterSchema.filterName].Value.ToString(),
                    select = (bool)row.Cells[FilterSchema.select].Value,
                    filterOperation = (string)row.Cells[FilterSchema.filterOperation].Value,
                    filterValue = (string)row.Cells[FilterSchema.filterValue].Value,
                    type = (Type)row.Cells[FilterSchema.filterType].Value
                };
                tableFilters.allSelected &= filter.select;
                tableFilters[filter.name] = filter;
            }
        }

        #region Windows Forms Designer generated code

        private DataGridView dataGridViewFilter;
        private DataGridViewCheckBoxColumn columnSelect;
        private DataGridViewComboBoxColumn columnOperation;
        private DataGridViewTextBoxColumn columnValue;
        private Button buttonOK;
        private Button buttonCancel;

        private void InitializeComponent()
        {
            this.dataGridViewFilter = new System.Windows.Forms.DataGridView();
            this.columnSelect = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.columnOperation = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.columnValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewFilter)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridViewFilter
            // 
            this.dataGridViewFilter.AllowUserToAddRows = false;
            this.dataGridViewFilter.AllowUserToDeleteRows = false;
            this.dataGridViewFilter.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.dataGridViewFilter.Columns.AddRange(new DataGridViewColumn[] { this.columnSelect, this.columnOperation, this.columnValue });
            this.dataGridViewFilter.Location = new System.Drawing.Point(12, 12);
            this.dataGridViewFilter.Name = "dataGridViewFilter";
            this.dataGridViewFilter.Size = new System.Drawing.Size(560, 300);
            this.dataGridViewFilter.TabIndex = 0;
            // 
            // columnSelect
            // 
            this.columnSelect.HeaderText = "Select";
            this.columnSelect.Name = "columnSelect";
            this.columnSelect.Width = 50;
            // 
            // columnOperation
            // 
            this.columnOperation.HeaderText = "Operation";
            this.columnOperation.Items.AddRange(new object[] { "=", "<>", ">", ">=", "<", "<=", "LIKE" });
            this.columnOperation.Name = "columnOperation";
            this.columnOperation.Width = 70;
            // 
            // columnValue
            // 
            this.columnValue.HeaderText = "Value";
            this.columnValue.Name = "columnValue";
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonOK.DialogResult = DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(416, 322);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 24);
            this.buttonOK.TabIndex = 1;
            this.buttonOK.Text = "OK";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(497, 322);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 24);
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Text = "Cancel";
            // 
            // FormFilter
            // 
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(584, 358);
            this.Controls.Add(this.dataGridViewFilter);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.Name = "FormFilter";
            this.StartPosition = FormStartPosition.CenterParent;
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewFilter)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
