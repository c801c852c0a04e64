    /// <summary>
    ///TableAdapterManager is used to coordinate TableAdapters in the dataset to enable Hierarchical Update scenarios
    ///</summary>
    [global::System.ComponentModel.ToolboxItem(true)]
    [global::System.ComponentModel.DesignerAttribute("Microsoft.VSDesigner.DataSource.Design.TableAdapterManagerDesigner, Microsoft.VSD" +
        "esigner, Version=10.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapterManager")]
    public sealed class TableAdapterManager : global::System.ComponentModel.Component {
        
        private UpdateOrder _updateOrder;
        
        private RecordTableAdapter2 _tableAdapter01;
        
        private ReviewAssistantTableAdapter6 _tableAdapter02;
        
        private TableAdapter03 _tableAdapter03;
        
        private ReviewAssistantTableAdapter7 _tableAdapter04;
        
        private RecordTableAdapter3 _tableAdapter05;
        
        private ReviewAssistantTableAdapter4 _tableAdapter06;
        
        private ReviewAssistantTableAdapter2 _tableAdapter07;
        
        private RecordTableAdapter _tableAdapter08;
        
        private ReviewTableAdapter4 _tableAdapter09;
        
        private ReviewTableAdapter _tableAdapter10;
        
        private ReviewAssistantTableAdapter3 _tableAdapter11;
        
        private TableAdapter12 _tableAdapter12;
        
        private ReviewTableAdapter5 _tableAdapter13;
        
        private ReviewAssistantTableAdapter5 _tableAdapter14;
        
        private ReviewTableAdapter3 _tableAdapter15;
        
        private ReviewTableAdapter2 _tableAdapter16;
        
        private ReviewAssistantTableAdapter _tableAdapter17;
        
        private RecordTableAdapter4 _tableAdapter18;
        
        private bool _backupDataSetBeforeUpdate;
        
        private global::System.Data.IDbConnection _connection;
        
        public UpdateOrder GetUpdateOrder() {
            return this._updateOrder;
        }
        
        public void SetUpdateOrder(UpdateOrder value) {
            this._updateOrder = value;
        }
        
        public RecordTableAdapter2 GetTableAdapter01() {
            return this._tableAdapter01;
        }
        
        public void SetTableAdapter01(RecordTableAdapter2 value) {
            this._tableAdapter01 = value;
        }
        
        public ReviewAssistantTableAdapter6 GetTableAdapter02() {
            return this._tableAdapter02;
        }
        
        public void SetTableAdapter02(ReviewAssistantTableAdapter6 value) {
            this._tableAdapter02 = value;
        }
        
        public TableAdapter03 GetTableAdapter03() {
            return this._tableAdapter03;
        }
        
        public void SetTableAdapter03(TableAdapter03 value) {
            this._tableAdapter03 = value;
        }
        
        public ReviewAssistantTableAdapter7 GetTableAdapter04() {
            return this._tableAdapter04;
        }
        
        public void SetTableAdapter04(ReviewAssistantTableAdapter7 value) {
            this._tableAdapter04 = value;
        }
        
        public RecordTableAdapter3 GetTableAdapter05() {
            return this._tableAdapter05;
        }
        
        public void SetTableAdapter05(RecordTableAdapter3 value) {
            this._tableAdapter05 = value;
        }
        
        public ReviewAssistantTableAdapter4 GetTableAdapter06() {
            return this._tableAdapter06;
        }
        
        public void SetTableAdapter06(ReviewAssistantTableAdapter4 value) {
            this._tableAdapter06 = value;
        }
        
        public ReviewAssistantTableAdapter2 GetTableAdapter07() {
            return this._tableAdapter07;
        }
        
        public void SetTableAdapter07(ReviewAssistantTableAdapter2 value) {
            this._tableAdapter07 = value;
        }
        
        public RecordTableAdapter GetTableAdapter08() {
            return this._tableAdapter08;
        }
        
        public void SetTableAdapter08(RecordTableAdapter value) {
            this._tableAdapter08 = value;
        }
        
        public ReviewTableAdapter4 GetTableAdapter09() {
            return this._tableAdapter09;
        }
        
        public void SetTableAdapter09(ReviewTableAdapter4 value) {
            this._tableAdapter09 = value;
        }
        
        public ReviewTableAdapter GetTableAdapter10() {
            return this._tableAdapter10;
        }
        
        public void SetTableAdapter10(ReviewTableAdapter value) {
            this._tableAdapter10 = value;
        }
        
        public ReviewAssistantTableAdapter3 GetTableAdapter11() {
            return this._tableAdapter11;
        }
        
        public void SetTableAdapter11(ReviewAssistantTableAdapter3 value) {
            this._tableAdapter11 = value;
        }
        
        public TableAdapter12 GetTableAdapter12() {
            return this._tableAdapter12;
        }
        
        public void SetTableAdapter12(TableAdapter12 value) {
            this._tableAdapter12 = value;
        }
        
        public ReviewTableAdapter5 GetTableAdapter13() {
            return this._tableAdapter13;
        }
        
        public void SetTableAdapter13(ReviewTableAdapter5 value) {
            this._tableAdapter13 = value;
        }
        
        public ReviewAssistantTableAdapter5 GetTableAdapter14() {
            return this._tableAdapter14;
        }
        
        public void SetTableAdapter14(ReviewAssistantTableAdapter5 value) {
            this._tableAdapter14 = value;
        }
        
        public ReviewTableAdapter3 GetTableAdapter15() {
            return this._tableAdapter15;
        }
        
        public void SetTableAdapter15(ReviewTableAdapter3 value) {
            this._tableAdapter15 = value;
        }
        
        public ReviewTableAdapter2 GetTableAdapter16() {
            return this._tableAdapter16;
        }
        
        public void SetTableAdapter16(ReviewTableAdapter2 value) {
            this._tableAdapter16 = value;
        }
        
        public ReviewAssistantTableAdapter GetTableAdapter17() {
            return this._tableAdapter17;
        }
        
        public void SetTableAdapter17(ReviewAssistantTableAdapter value) {
            this._tableAdapter17 = value;
        }
        
        public RecordTableAdapter4 GetTableAdapter18() {
            return this._tableAdapter18;
        }
        
        public void SetTableAdapter18(RecordTableAdapter4 value) {
            this._tableAdapter18 = value;
        }
        
        public bool GetBackupOnUpdate() {
            return this._backupDataSetBeforeUpdate;
        }
        
        public void SetBackupOnUpdate(bool value) {
            this._backupDataSetBeforeUpdate = value;
        }
        
        public global::System.Data.IDbConnection GetConnection() {
            if ((this._connection != null)) {
                return this._connection;
            }
            if (((this._tableAdapter01 != null) 
                        && (this._tableAdapter01.GetConnection() != null))) {
                return this._tableAdapter01.GetConnection();
            }
            if (((this._tableAdapter02 != null) 
                        && (this._tableAdapter02.Connection() != null))) {
                return this._tableAdapter02.Connection();
            }
            if (((this._tableAdapter03 != null) 
                        && (this._tableAdapter03.GetConnection() != null))) {
                return this._tableAdapter03.GetConnection();
            }
            if (((this._tableAdapter04 != null) 
                        && (this._tableAdapter04.GetConnection() != null))) {
                return this._tableAdapter04.GetConnection();
            }
            if (((this._tableAdapter05 != null) 
                        && (this._tableAdapter05.GetConnection() != null))) {
                return this._tableAdapter05.GetConnection();
            }
            if (((this._tableAdapter06 != null) 
                        && (this._tableAdapter06.GetConnection() != null))) {
                return this._tableAdapter06.GetConnection();
            }
            if (((this._tableAdapter07 != null) 
                        && (this._tableAdapter07.GetConnection() != null))) {
                return this._tableAdapter07.GetConnection();
            }
            if (((this._tableAdapter08 != null) 
                        && (this._tableAdapter08.GetConnection() != null))) {
                return this._tableAdapter08.GetConnection();
            }
            if (((this._tableAdapter09 != null) 
                        && (this._tableAdapter09.GetConnection() != null))) {
                return this._tableAdapter09.GetConnection();
            }
            if (((this._tableAdapter10 != null) 
                        && (this._tableAdapter10.GetConnection() != null))) {
                return this._tableAdapter10.GetConnection();
            }
            if (((this._tableAdapter11 != null) 
                        && (this._tableAdapter11.GetConnection() != null))) {
                return this._tableAdapter11.GetConnection();
            }
            if (((this._tableAdapter12 != null) 
                        && (this._tableAdapter12.GetConnection() != null))) {
                return this._tableAdapter12.GetConnection();
            }
            if (((this._tableAdapter13 != null) 
                        && (this._tableAdapter13.GetConnection() != null))) {
                return this._tableAdapter13.GetConnection();
            }
            if (((this._tableAdapter14 != null) 
                        && (this._tableAdapter14.GetConnection() != null))) {
                return this._tableAdapter14.GetConnection();
            }
            if (((this._tableAdapter15 != null) 
                        && (this._tableAdapter15.GetConnection() != null))) {
                return this._tableAdapter15.GetConnection();
            }
            if (((this._tableAdapter16 != null) 
                        && (this._tableAdapter16.GetConnection() != null))) {
                return this._tableAdapter16.GetConnection();
            }
            if (((this._tableAdapter17 != null) 
                        && (this._tableAdapter17.GetConnection() != null))) {
                return this._tableAdapter17.GetConnection();
            }
            if (((this._tableAdapter18 != null) 
                        && (this._tableAdapter18.GetConnection() != null))) {
                return this._tableAdapter18.GetConnection();
            }
            return null;
        }
        
        public void SetConnection(global::System.Data.IDbConnection value) {
            this._connection = value;
        }
        
        public int CountAdapters() {
            int count = 0;
            if ((this._tableAdapter01 != null)) {
                count = (count + 1);
            }
            if ((this._tableAdapter02 != null)) {
                count = (count + 1);
            }
            if ((this._tableAdapter03 != null)) {
                count = (count + 1);
            }
            if ((this._tableAdapter04 != null)) {
                count = (count + 1);
            }
            if ((this._tableAdapter05 != null)) {
                count = (count + 1);
            }
            if ((this._tableAdapter06 != null)) {
                count = (count + 1);
            }
            if ((this._tableAdapter07 != null)) {
                count = (count + 1);
            }
            if ((this._tableAdapter08 != null)) {
                count = (count + 1);
            }
            if ((this._tableAdapter09 != null)) {
                count = (count + 1);
            }
            if ((this._tableAdapter10 != null)) {
                count = (count + 1);
            }
            if ((this._tableAdapter11 != null)) {
                count = (count + 1);
            }
            if ((this._tableAdapter12 != null)) {
                count = (count + 1);
            }
            if ((this._tableAdapter13 != null)) {
                count = (count + 1);
            }
            if ((this._tableAdapter14 != null)) {
                count = (count + 1);
            }
            if ((this._tableAdapter15 != null)) {
                count = (count + 1);
            }
            if ((this._tableAdapter16 != null)) {
                count = (count + 1);
            }
            if ((this._tableAdapter17 != null)) {
                count = (count + 1);
            }
            if ((this._tableAdapter18 != null)) {
                count = (count + 1);
            }
            return count;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        private int UpdateUpdatedRows(global::Devart.ReviewAssistant.SQLiteMigrator.ReviewAssistantDataSet dataSet, global::System.Collections.Generic.List<global::System.Data.DataRow> allChangedRows, global::System.Collections.Generic.List<global::System.Data.DataRow> allAddedRows) {
            int result = 0;
            if ((this._tableAdapter08 != null)) {
                global::System.Data.DataRow[] updatedRows = dataSet.GetTable08().Select(null, null, global::System.Data.DataViewRowState.ModifiedCurrent);
                updatedRows = this.GetRealUpdatedRows(updatedRows, allAddedRows);
                if (((updatedRows != null) 
                            && (0 < updatedRows.Length))) {
                    result = (result + this._tableAdapter08.UpdateRows(updatedRows));
                    allChangedRows.AddRange(updatedRows);
                }
            }
            if ((this._tableAdapter17 != null)) {
                global::System.Data.DataRow[] updatedRows = dataSet.GetTable17().Select(null, null, global::System.Data.DataViewRowState.ModifiedCurrent);
                updatedRows = this.GetRealUpdatedRows(updatedRows, allAddedRows);
                if (((updatedRows != null) 
                            && (0 < updatedRows.Length))) {
                    result = (result + this._tableAdapter17.UpdateRows(updatedRows));
                    allChangedRows.AddRange(updatedRows);
                }
            }
            if ((this._tableAdapter16 != null)) {
                global::System.Data.DataRow[] updatedRows = dataSet.GetTable16().Select(null, null, global::System.Data.DataViewRowState.ModifiedCurrent);
                updatedRows = this.GetRealUpdatedRows(updatedRows, allAddedRows);
                if (((updatedRows != null) 
                            && (0 < updatedRows.Length))) {
                    result = (result + this._tableAdapter16.UpdateRows(updatedRows));
                    allChangedRows.AddRange(updatedRows);
                }
            }
            if ((this._tableAdapter11 != null)) {
                global::System.Data.DataRow[] updatedRows = dataSet.GetTable11().Select(null, null, global::System.Data.DataViewRowState.ModifiedCurrent);
                updatedRows = this.GetRealUpdatedRows(updatedRows, allAddedRows);
                if (((updatedRows != null) 
                            && (0 < updatedRows.Length))) {
                    result = (result + this._tableAdapter11.UpdateRows(updatedRows));
                    allChangedRows.AddRange(updatedRows);
                }
            }
            if ((this._tableAdapter02 != null)) {
                global::System.Data.DataRow[] updatedRows = dataSet.GetTable02().Select(null, null, global::System.Data.DataViewRowState.ModifiedCurrent);
                updatedRows = this.GetRealUpdatedRows(updatedRows, allAddedRows);
                if (((updatedRows != null) 
                            && (0 < updatedRows.Length))) {
                    result = (result + this._tableAdapter02.UpdateRows(updatedRows));
                    allChangedRows.AddRange(updatedRows);
                }
            }
            if ((this._tableAdapter15 != null)) {
                global::System.Data.DataRow[] updatedRows = dataSet.GetTable15().Select(null, null, global::System.Data.DataViewRowState.ModifiedCurrent);
                updatedRows = this.GetRealUpdatedRows(updatedRows, allAddedRows);
                if (((updatedRows != null) 
                            && (0 < updatedRows.Length))) {
                    result = (result + this._tableAdapter15.Update4(updatedRows));
                    allChangedRows.AddRange(updatedRows);
                }
            }
            if ((this._tableAdapter05 != null)) {
                global::System.Data.DataRow[] updatedRows = dataSet.GetTable05().Select(null, null, global::System.Data.DataViewRowState.ModifiedCurrent);
                updatedRows = this.GetRealUpdatedRows(updatedRows, allAddedRows);
                if (((updatedRows != null) 
                            && (0 < updatedRows.Length))) {
                    result = (result + this._tableAdapter05.UpdateRows(updatedRows));
                    allChangedRows.AddRange(updatedRows);
                }
            }
            if ((this._tableAdapter13 != null)) {
                global::System.Data.DataRow[] updatedRows = dataSet.GetTable13().Select(null, null, global::System.Data.DataViewRowState.ModifiedCurrent);
                updatedRows = this.GetRealUpdatedRows(updatedRows, allAddedRows);
                if (((updatedRows != null) 
                            && (0 < updatedRows.Length))) {
                    result = (result + this._tableAdapter13.UpdateRows(updatedRows));
                    allChangedRows.AddRange(updatedRows);
                }
            }
            if ((this._tableAdapter01 != null)) {
                global::System.Data.DataRow[] updatedRows = dataSet.GetTable01().Select(null, null, global::System.Data.DataViewRowState.ModifiedCurrent);
                updatedRows = this.GetRealUpdatedRows(updatedRows, allAddedRows);
                if (((updatedRows != null) 
                            && (0 < updatedRows.Length))) {
                    result = (result + this._tableAdapter01.UpdateRows(updatedRows));
                    allChangedRows.AddRange(updatedRows);
                }
            }
            if ((this._tableAdapter14 != null)) {
                global::System.Data.DataRow[] updatedRows = dataSet.GetTable14().Select(null, null, global::System.Data.DataViewRowState.ModifiedCurrent);
                updatedRows = this.GetRealUpdatedRows(updatedRows, allAddedRows);
                if (((updatedRows != null) 
                            && (0 < updatedRows.Length))) {
                    result = (result + this._tableAdapter14.UpdateRows(updatedRows));
                    allChangedRows.AddRange(updatedRows);
                }
            }
            if ((this._tableAdapter12 != null)) {
                global::System.Data.DataRow[] updatedRows = dataSet.GetTable12().Select(null, null, global::System.Data.DataViewRowState.ModifiedCurrent);
                updatedRows = this.GetRealUpdatedRows(updatedRows, allAddedRows);
                if (((updatedRows != null) 
                            && (0 < updatedRows.Length))) {
                    result = (result + this._tableAdapter12.UpdateRows(updatedRows));
                    allChangedRows.AddRange(updatedRows);
                }
            }
            if ((this._tableAdapter09 != null)) {
                global::System.Data.DataRow[] updatedRows = dataSet.GetTable09().Select(null, null, global::System.Data.DataViewRowState.ModifiedCurrent);
                updatedRows = this.GetRealUpdatedRows(updatedRows, allAddedRows);
                if (((updatedRows != null) 
                            && (0 < updatedRows.Length))) {
                    result = (result + this._tableAdapter09.UpdateRows(updatedRows));
                    allChangedRows.AddRange(updatedRows);
                }
            }
            if ((this._tableAdapter07 != null)) {
                global::System.Data.DataRow[] updatedRows = dataSet.GetTable07().Select(null, null, global::System.Data.DataViewRowState.ModifiedCurrent);
                updatedRows = this.GetRealUpdatedRows(updatedRows, allAddedRows);
                if (((updatedRows != null) 
                            && (0 < updatedRows.Length))) {
                    result = (result + this._tableAdapter07.UpdateRows(updatedRows));
                    allChangedRows.AddRange(updatedRows);
                }
            }
            if ((this._tableAdapter06 != null)) {
                global::System.Data.DataRow[] updatedRows = dataSet.GetTable06().Select(null, null, global::System.Data.DataViewRowState.ModifiedCurrent);
                updatedRows = this.GetRealUpdatedRows(updatedRows, allAddedRows);
                if (((updatedRows != null) 
                            && (0 < updatedRows.Length))) {
                    result = (result + this._tableAdapter06.UpdateRows(updatedRows));
                    allChangedRows.AddRange(updatedRows);
                }
            }
            if ((this._tableAdapter04 != null)) {
                global::System.Data.DataRow[] updatedRows = dataSet.GetTable04().Select(null, null, global::System.Data.DataViewRowState.ModifiedCurrent);
                updatedRows = this.GetRealUpdatedRows(updatedRows, allAddedRows);
                if (((updatedRows != null) 
                            && (0 < updatedRows.Length))) {
                    result = (result + this._tableAdapter04.UpdateRows(updatedRows));
                    allChangedRows.AddRange(updatedRows);
                }
            }
            if ((this._tableAdapter03 != null)) {
                global::System.Data.DataRow[] updatedRows = dataSet.GetTable03().Select(null, null, global::System.Data.DataViewRowState.ModifiedCurrent);
                updatedRows = this.GetRealUpdatedRows(updatedRows, allAddedRows);
                if (((updatedRows != null) 
                            && (0 < updatedRows.Length))) {
                    result = (result + this._tableAdapter03.UpdateRows(updatedRows));
                    allChangedRows.AddRange(updatedRows);
                }
            }
            if ((this._tableAdapter10 != null)) {
                global::System.Data.DataRow[] updatedRows = dataSet.GetTable10().Select(null, null, global::System.Data.DataViewRowState.ModifiedCurrent);
                updatedRows = this.GetRealUpdatedRows(updatedRows, allAddedRows);
                if (((updatedRows != null) 
                            && (0 < updatedRows.Length))) {
                    result = (result + this._tableAdapter10.UpdateRows(updatedRows));
                    allChangedRows.AddRange(updatedRows);
                }
            }
            if ((this._tableAdapter18 != null)) {
                global::System.Data.DataRow[] updatedRows = dataSet.GetTable18().Select(null, null, global::System.Data.DataViewRowState.ModifiedCurrent);
                updatedRows = this.GetRealUpdatedRows(updatedRows, allAddedRows);
                if (((updatedRows != null) 
                            && (0 < updatedRows.Length))) {
                    result = (result + this._tableAdapter18.UpdateRows(updatedRows));
                    allChangedRows.AddRange(updatedRows);
                }
            }
            return result;
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        private int UpdateInsertedRows(global::Devart.ReviewAssistant.SQLiteMigrator.ReviewAssistantDataSet dataSet, global::System.Collections.Generic.List<global::System.Data.DataRow> allAddedRows) {
            int result = 0;
            if ((this._tableAdapter08 != null)) {
                global::System.Data.DataRow[] addedRows = dataSet.GetTable08().Select(null, null, global::System.Data.DataViewRowState.Added);
                if (((addedRows != null) 
                            && (0 < addedRows.Length))) {
                    result = (result + this._tableAdapter08.UpdateRows(addedRows));
                    allAddedRows.AddRange(addedRows);
                }
            }
            if ((this._tableAdapter17 != null)) {
                global::System.Data.DataRow[] addedRows = dataSet.GetTable17().Select(null, null, global::System.Data.DataViewRowState.Added);
                if (((addedRows != null) 
                            && (0 < addedRows.Length))) {
                    result = (result + this._tableAdapter17.UpdateRows(addedRows));
                    allAddedRows.AddRange(addedRows);
                }
            }
            if ((this._tableAdapter16 != null)) {
                global::System.Data.DataRow[] addedRows = dataSet.GetTable16().Select(null, null, global::System.Data.DataViewRowState.Added);
                if (((addedRows != null) 
                            && (0 < addedRows.Length))) {
                    result = (result + this._tableAdapter16.UpdateRows(addedRows));
                    allAddedRows.AddRange(addedRows);
                }
            }
            if ((this._tableAdapter11 != null)) {
                global::System.Data.DataRow[] addedRows = dataSet.GetTable11().Select(null, null, global::System.Data.DataViewRowState.Added);
                if (((addedRows != null) 
                            && (0 < addedRows.Length))) {
                    result = (result + this._tableAdapter11.UpdateRows(addedRows));
                    allAddedRows.AddRange(addedRows);
                }
            }
            if ((this._tableAdapter02 != null)) {
                global::System.Data.DataRow[] addedRows = dataSet.GetTable02().Select(null, null, global::System.Data.DataViewRowState.Added);
                if (((addedRows != null) 
                            && (0 < addedRows.Length))) {
                    result = (result + this._tableAdapter02.UpdateRows(addedRows));
                    allAddedRows.AddRange(addedRows);
                }
            }
            if ((this._tableAdapter15 != null)) {
                global::System.Data.DataRow[] addedRows = dataSet.GetTable15().Select(null, null, global::System.Data.DataViewRowState.Added);
                if (((addedRows != null) 
                            && (0 < addedRows.Length))) {
                    result = (result + this._tableAdapter15.Update4(addedRows));
                    allAddedRows.AddRange(addedRows);
                }
            }
            if ((this._tableAdapter05 != null)) {
                global::System.Data.DataRow[] addedRows = dataSet.GetTable05().Select(null, null, global::System.Data.DataViewRowState.Added);
                if (((addedRows != null) 
                            && (0 < addedRows.Length))) {
                    result = (result + this._tableAdapter05.UpdateRows(addedRows));
                    allAddedRows.AddRange(addedRows);
                }
            }
            if ((this._tableAdapter13 != null)) {
                global::System.Data.DataRow[] addedRows = dataSet.GetTable13().Select(null, null, global::System.Data.DataViewRowState.Added);
                if (((addedRows != null) 
                            && (0 < addedRows.Length))) {
                    result = (result + this._tableAdapter13.UpdateRows(addedRows));
                    allAddedRows.AddRange(addedRows);
                }
            }
            if ((this._tableAdapter01 != null)) {
                global::System.Data.DataRow[] addedRows = dataSet.GetTable01().Select(null, null, global::System.Data.DataViewRowState.Added);
                if (((addedRows != null) 
                            && (0 < addedRows.Length))) {
                    result = (result + this._tableAdapter01.UpdateRows(addedRows));
                    allAddedRows.AddRange(addedRows);
                }
            }
            if ((this._tableAdapter14 != null)) {
                global::System.Data.DataRow[] addedRows = dataSet.GetTable14().Select(null, null, global::System.Data.DataViewRowState.Added);
                if (((addedRows != null) 
                            && (0 < addedRows.Length))) {
                    result = (result + this._tableAdapter14.UpdateRows(addedRows));
                    allAddedRows.AddRange(addedRows);
                }
            }
            if ((this._tableAdapter12 != null)) {
                global::System.Data.DataRow[] addedRows = dataSet.GetTable12().Select(null, null, global::System.Data.DataViewRowState.Added);
                if (((addedRows != null) 
                            && (0 < addedRows.Length))) {
                    result = (result + this._tableAdapter12.UpdateRows(addedRows));
                    allAddedRows.AddRange(addedRows);
                }
            }
            if ((this._tableAdapter09 != null)) {
                global::System.Data.DataRow[] addedRows = dataSet.GetTable09().Select(null, null, global::System.Data.DataViewRowState.Added);
                if (((addedRows != null) 
                            && (0 < addedRows.Length))) {
                    result = (result + this._tableAdapter09.UpdateRows(addedRows));
                    allAddedRows.AddRange(addedRows);
                }
            }
            if ((this._tableAdapter07 != null)) {
                global::System.Data.DataRow[] addedRows = dataSet.GetTable07().Select(null, null, global::System.Data.DataViewRowState.Added);
                if (((addedRows != null) 
                            && (0 < addedRows.Length))) {
                    result = (result + this._tableAdapter07.UpdateRows(addedRows));
                    allAddedRows.AddRange(addedRows);
                }
            }
            if ((this._tableAdapter06 != null)) {
                global::System.Data.DataRow[] addedRows = dataSet.GetTable06().Select(null, null, global::System.Data.DataViewRowState.Added);
                if (((addedRows != null) 
                            && (0 < addedRows.Length))) {
                    result = (result + this._tableAdapter06.UpdateRows(addedRows));
                    allAddedRows.AddRange(addedRows);
                }
            }
            if ((this._tableAdapter04 != null)) {
                global::System.Data.DataRow[] addedRows = dataSet.GetTable04().Select(null, null, global::System.Data.DataViewRowState.Added);
                if (((addedRows != null) 
                            && (0 < addedRows.Length))) {
                    result = (result + this._tableAdapter04.UpdateRows(addedRows));
                    allAddedRows.AddRange(addedRows);
                }
            }
            if ((this._tableAdapter03 != null)) {
                global::System.Data.DataRow[] addedRows = dataSet.GetTable03().Select(null, null, global::System.Data.DataViewRowState.Added);
                if (((addedRows != null) 
                            && (0 < addedRows.Length))) {
                    result = (result + this._tableAdapter03.UpdateRows(addedRows));
                    allAddedRows.AddRange(addedRows);
                }
            }
            if ((this._tableAdapter10 != null)) {
                global::System.Data.DataRow[] addedRows = dataSet.GetTable10().Select(null, null, global::System.Data.DataViewRowState.Added);
                if (((addedRows != null) 
                            && (0 < addedRows.Length))) {
                    result = (result + this._tableAdapter10.UpdateRows(addedRows));
                    allAddedRows.AddRange(addedRows);
                }
            }
            if ((this._tableAdapter18 != null)) {
                global::System.Data.DataRow[] addedRows = dataSet.GetTable18().Select(null, null, global::System.Data.DataViewRowState.Added);
                if (((addedRows != null) 
                            && (0 < addedRows.Length))) {
                    result = (result + this._tableAdapter18.UpdateRows(addedRows));
                    allAddedRows.AddRange(addedRows);
                }
            }
            return result;
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        private int UpdateDeletedRows(global::Devart.ReviewAssistant.SQLiteMigrator.ReviewAssistantDataSet dataSet, global::System.Collections.Generic.List<global::System.Data.DataRow> allChangedRows) {
            int result = 0;
            if ((this._tableAdapter18 != null)) {
                global::System.Data.DataRow[] deletedRows = dataSet.GetTable18().Select(null, null, global::System.Data.DataViewRowState.Deleted);
                if (((deletedRows != null) 
                            && (0 < deletedRows.Length))) {
                    result = (result + this._tableAdapter18.UpdateRows(deletedRows));
                    allChangedRows.AddRange(deletedRows);
                }
            }
            if ((this._tableAdapter10 != null)) {
                global::System.Data.DataRow[] deletedRows = dataSet.GetTable10().Select(null, null, global::System.Data.DataViewRowState.Deleted);
                if (((deletedRows != null) 
                            && (0 < deletedRows.Length))) {
                    result = (result + this._tableAdapter10.UpdateRows(deletedRows));
                    allChangedRows.AddRange(deletedRows);
                }
            }
            if ((this._tableAdapter03 != null)) {
                global::System.Data.DataRow[] deletedRows = dataSet.GetTable03().Select(null, null, global::System.Data.DataViewRowState.Deleted);
                if (((deletedRows != null) 
                            && (0 < deletedRows.Length))) {
                    result = (result + this._tableAdapter03.UpdateRows(deletedRows));
                    allChangedRows.AddRange(deletedRows);
                }
            }
            if ((this._tableAdapter04 != null)) {
                global::System.Data.DataRow[] deletedRows = dataSet.GetTable04().Select(null, null, global::System.Data.DataViewRowState.Deleted);
                if (((deletedRows != null) 
                            && (0 < deletedRows.Length))) {
                    result = (result + this._tableAdapter04.UpdateRows(deletedRows));
                    allChangedRows.AddRange(deletedRows);
                }
            }
            if ((this._tableAdapter06 != null)) {
                global::System.Data.DataRow[] deletedRows = dataSet.GetTable06().Select(null, null, global::System.Data.DataViewRowState.Deleted);
                if (((deletedRows != null) 
                            && (0 < deletedRows.Length))) {
                    result = (result + this._tableAdapter06.UpdateRows(deletedRows));
                    allChangedRows.AddRange(deletedRows);
                }
            }
            if ((this._tableAdapter07 != null)) {
                global::System.Data.DataRow[] deletedRows = dataSet.GetTable07().Select(null, null, global::System.Data.DataViewRowState.Deleted);
                if (((deletedRows != null) 
                            && (0 < deletedRows.Length))) {
                    result = (result + this._tableAdapter07.UpdateRows(deletedRows));
                    allChangedRows.AddRange(deletedRows);
                }
            }
            if ((this._tableAdapter09 != null)) {
                global::System.Data.DataRow[] deletedRows = dataSet.GetTable09().Select(null, null, global::System.Data.DataViewRowState.Deleted);
                if (((deletedRows != null) 
                            && (0 < deletedRows.Length))) {
                    result = (result + this._tableAdapter09.UpdateRows(deletedRows));
                    allChangedRows.AddRange(deletedRows);
                }
            }
            if ((this._tableAdapter12 != null)) {
                global::System.Data.DataRow[] deletedRows = dataSet.GetTable12().Select(null, null, global::System.Data.DataViewRowState.Deleted);
                if (((deletedRows != null) 
                            && (0 < deletedRows.Length))) {
                    result = (result + this._tableAdapter12.UpdateRows(deletedRows));
                    allChangedRows.AddRange(deletedRows);
                }
            }
            if ((this._tableAdapter14 != null)) {
                global::System.Data.DataRow[] deletedRows = dataSet.GetTable14().Select(null, null, global::System.Data.DataViewRowState.Deleted);
                if (((deletedRows != null) 
                            && (0 < deletedRows.Length))) {
                    result = (result + this._tableAdapter14.UpdateRows(deletedRows));
                    allChangedRows.AddRange(deletedRows);
                }
            }
            if ((this._tableAdapter01 != null)) {
                global::System.Data.DataRow[] deletedRows = dataSet.GetTable01().Select(null, null, global::System.Data.DataViewRowState.Deleted);
                if (((deletedRows != null) 
                            && (0 < deletedRows.Length))) {
                    result = (result + this._tableAdapter01.UpdateRows(deletedRows));
                    allChangedRows.AddRange(deletedRows);
                }
            }
            if ((this._tableAdapter13 != null)) {
                global::System.Data.DataRow[] deletedRows = dataSet.GetTable13().Select(null, null, global::System.Data.DataViewRowState.Deleted);
                if (((deletedRows != null) 
                            && (0 < deletedRows.Length))) {
                    result = (result + this._tableAdapter13.UpdateRows(deletedRows));
                    allChangedRows.AddRange(deletedRows);
                }
            }
            if ((this._tableAdapter05 != null)) {
                global::System.Data.DataRow[] deletedRows = dataSet.GetTable05().Select(null, null, global::System.Data.DataViewRowState.Deleted);
                if (((deletedRows != null) 
                            && (0 < deletedRows.Length))) {
                    result = (result + this._tableAdapter05.UpdateRows(deletedRows));
                    allChangedRows.AddRange(deletedRows);
                }
            }
            if ((this._tableAdapter15 != null)) {
                global::System.Data.DataRow[] deletedRows = dataSet.GetTable15().Select(null, null, global::System.Data.DataViewRowState.Deleted);
                if (((deletedRows != null) 
                            && (0 < deletedRows.Length))) {
                    result = (result + this._tableAdapter15.Update4(deletedRows));
                    allChangedRows.AddRange(deletedRows);
                }
            }
            if ((this._tableAdapter02 != null)) {
                global::System.Data.DataRow[] deletedRows = dataSet.GetTable02().Select(null, null, global::System.Data.DataViewRowState.Deleted);
                if (((deletedRows != null) 
                            && (0 < deletedRows.Length))) {
                    result = (result + this._tableAdapter02.UpdateRows(deletedRows));
                    allChangedRows.AddRange(deletedRows);
                }
            }
            if ((this._tableAdapter11 != null)) {
                global::System.Data.DataRow[] deletedRows = dataSet.GetTable11().Select(null, null, global::System.Data.DataViewRowState.Deleted);
                if (((deletedRows != null) 
                            && (0 < deletedRows.Length))) {
                    result = (result + this._tableAdapter11.UpdateRows(deletedRows));
                    allChangedRows.AddRange(deletedRows);
                }
            }
            if ((this._tableAdapter16 != null)) {
                global::System.Data.DataRow[] deletedRows = dataSet.GetTable16().Select(null, null, global::System.Data.DataViewRowState.Deleted);
                if (((deletedRows != null) 
                            && (0 < deletedRows.Length))) {
                    result = (result + this._tableAdapter16.UpdateRows(deletedRows));
                    allChangedRows.AddRange(deletedRows);
                }
            }
            if ((this._tableAdapter17 != null)) {
                global::System.Data.DataRow[] deletedRows = dataSet.GetTable17().Select(null, null, global::System.Data.DataViewRowState.Deleted);
                if (((deletedRows != null) 
                            && (0 < deletedRows.Length))) {
                    result = (result + this._tableAdapter17.UpdateRows(deletedRows));
                    allChangedRows.AddRange(deletedRows);
                }
            }
            if ((this._tableAdapter08 != null)) {
                global::System.Data.DataRow[] deletedRows = dataSet.GetTable08().Select(null, null, global::System.Data.DataViewRowState.Deleted);
                if (((deletedRows != null) 
                            && (0 < deletedRows.Length))) {
                    result = (result + this._tableAdapter08.UpdateRows(deletedRows));
                    allChangedRows.AddRange(deletedRows);
                }
            }
            return result;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        private global::System.Data.DataRow[] GetRealUpdatedRows(global::System.Data.DataRow[] updatedRows, global::System.Collections.Generic.List<global::System.Data.DataRow> allAddedRows) {
            if (((updatedRows == null) 
                        || (updatedRows.Length < 1))) {
                return updatedRows;
            }
            if (((allAddedRows == null) 
                        || (allAddedRows.Count < 1))) {
                return updatedRows;
            }
            global::System.Collections.Generic.List<global::System.Data.DataRow> realUpdatedRows = new global::System.Collections.Generic.List<global::System.Data.DataRow>();
            for (int i = 0; (i < updatedRows.Length); i = (i + 1)) {
                global::System.Data.DataRow row = updatedRows[i];
                if ((allAddedRows.Contains(row) == false)) {
                    realUpdatedRows.Add(row);
                }
            }
            return realUpdatedRows.ToArray();
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        public int Update(global::Devart.ReviewAssistant.SQLiteMigrator.ReviewAssistantDataSet dataSet) {
            if ((dataSet == null)) {
                throw new global::System.ArgumentNullException("dataSet");
            }
            if ((dataSet.HasChanges() == false)) {
                return 0;
            }
            if (((this._tableAdapter01 != null) 
                        && (this.ConnectionMatches(this._tableAdapter01.GetConnection()) == false))) {
                throw new global::System.ArgumentException("TableAdapterManager contains TableAdapters with differing connections; all Table" +
                        "Adapters must have the same connection.");
            }
            if (((this._tableAdapter02 != null) 
                        && (this.ConnectionMatches(this._tableAdapter02.Connection()) == false))) {
                throw new global::System.ArgumentException("TableAdapterManager contains TableAdapters with differing connections; all Table" +
                        "Adapters must have the same connection.");
            }
            if (((this._tableAdapter03 != null) 
                        && (this.ConnectionMatches(this._tableAdapter03.GetConnection()) == false))) {
                throw new global::System.ArgumentException("TableAdapterManager contains TableAdapters with differing connections; all Table" +
                        "Adapters must have the same connection.");
            }
            if (((this._tableAdapter04 != null) 
                        && (this.ConnectionMatches(this._tableAdapter04.GetConnection()) == false))) {
                throw new global::System.ArgumentException("TableAdapterManager contains TableAdapters with differing connections; all Table" +
                        "Adapters must have the same connection.");
            }
            if (((this._tableAdapter05 != null) 
                        && (this.ConnectionMatches(this._tableAdapter05.GetConnection()) == false))) {
                throw new global::System.ArgumentException("TableAdapterManager contains TableAdapters with differing connections; all Table" +
                        "Adapters must have the same connection.");
            }
            if (((this._tableAdapter06 != null) 
                        && (this.ConnectionMatches(this._tableAdapter06.GetConnection()) == false))) {
                throw new global::System.ArgumentException("TableAdapterManager contains TableAdapters with differing connections; all Table" +
                        "Adapters must have the same connection.");
            }
            if (((this._tableAdapter07 != null) 
                        && (this.ConnectionMatches(this._tableAdapter07.GetConnection()) == false))) {
                throw new global::System.ArgumentException("TableAdapterManager contains TableAdapters with differing connections; all Table" +
                        "Adapters must have the same connection.");
            }
            if (((this._tableAdapter08 != null) 
                        && (this.ConnectionMatches(this._tableAdapter08.GetConnection()) == false))) {
                throw new global::System.ArgumentException("TableAdapterManager contains TableAdapters with differing connections; all Table" +
                        "Adapters must have the same connection.");
            }
            if (((this._tableAdapter09 != null) 
                        && (this.ConnectionMatches(this._tableAdapter09.GetConnection()) == false))) {
                throw new global::System.ArgumentException("TableAdapterManager contains TableAdapters with differing connections; all Table" +
                        "Adapters must have the same connection.");
            }
            if (((this._tableAdapter10 != null) 
                        && (this.ConnectionMatches(this._tableAdapter10.GetConnection()) == false))) {
                throw new global::System.ArgumentException("TableAdapterManager contains TableAdapters with differing connections; all Table" +
                        "Adapters must have the same connection.");
            }
            if (((this._tableAdapter11 != null) 
                        && (this.ConnectionMatches(this._tableAdapter11.GetConnection()) == false))) {
                throw new global::System.ArgumentException("TableAdapterManager contains TableAdapters with differing connections; all Table" +
                        "Adapters must have the same connection.");
            }
            if (((this._tableAdapter12 != null) 
                        && (this.ConnectionMatches(this._tableAdapter12.GetConnection()) == false))) {
                throw new global::System.ArgumentException("TableAdapterManager contains TableAdapters with differing connections; all Table" +
                        "Adapters must have the same connection.");
            }
            if (((this._tableAdapter13 != null) 
                        && (this.ConnectionMatches(this._tableAdapter13.GetConnection()) == false))) {
                throw new global::System.ArgumentException("TableAdapterManager contains TableAdapters with differing connections; all Table" +
                        "Adapters must have the same connection.");
            }
            if (((this._tableAdapter14 != null) 
                        && (this.ConnectionMatches(this._tableAdapter14.GetConnection()) == false))) {
                throw new global::System.ArgumentException("TableAdapterManager contains TableAdapters with differing connections; all Table" +
                        "Adapters must have the same connection.");
            }
            if (((this._tableAdapter15 != null) 
                        && (this.ConnectionMatches(this._tableAdapter15.GetConnection()) == false))) {
                throw new global::System.ArgumentException("TableAdapterManager contains TableAdapters with differing connections; all Table" +
                        "Adapters must have the same connection.");
            }
            if (((this._tableAdapter16 != null) 
                        && (this.ConnectionMatches(this._tableAdapter16.GetConnection()) == false))) {
                throw new global::System.ArgumentException("TableAdapterManager contains TableAdapters with differing connections; all Table" +
                        "Adapters must have the same connection.");
            }
            if (((this._tableAdapter17 != null) 
                        && (this.ConnectionMatches(this._tableAdapter17.GetConnection()) == false))) {
                throw new global::System.ArgumentException("TableAdapterManager contains TableAdapters with differing connections; all Table" +
                        "Adapters must have the same connection.");
            }
            if (((this._tableAdapter18 != null) 
                        && (this.ConnectionMatches(this._tableAdapter18.GetConnection()) == false))) {
                throw new global::System.ArgumentException("TableAdapterManager contains TableAdapters with differing connections; all Table" +
                        "Adapters must have the same connection.");
            }
            global::System.Data.IDbConnection workConnection = this.GetConnection();
            if ((workConnection == null)) {
                throw new global::System.ApplicationException("TableAdapterManager contains TableAdapters with null connections; at least one T" +
                        "ableAdapter must have a non-null connection.");
            }
            global::System.Data.IDbTransaction workTransaction = default(global::System.Data.IDbTransaction);
            global::System.Collections.Generic.Dictionary<object, global::System.Data.IDbConnection> provider = new global::System.Collections.Generic.Dictionary<object, global::System.Data.IDbConnection>();
            global::System.Collections.Generic.List<global::System.Data.Common.DataAdapter> toClear = new global::System.Collections.Generic.List<global::System.Data.Common.DataAdapter>();
            bool connectionWasClosed = false;
            if (((workConnection.State & global::System.Data.ConnectionState.Broken) 
                        == global::System.Data.ConnectionState.Broken)) {
                workConnection.Close();
            }
            if ((workConnection.State == global::System.Data.ConnectionState.Closed))
            {
                workConnection.Open();
                connectionWasClosed = true;
            }
            workTransaction = workConnection.BeginTransaction();
            if ((workTransaction == null)) {
                throw new global::System.ApplicationException("The transaction cannot begin. The current data connection does not support transa" +
                        "ctions or the current state is not allowing the start of a transaction.");
            }
            global::System.Collections.Generic.List<global::System.Data.DataRow> allChangedRows = new global::System.Collections.Generic.List<global::System.Data.DataRow>();
            global::System.Collections.Generic.List<global::System.Data.DataRow> allAddedRows = new global::System.Collections.Generic.List<global::System.Data.DataRow>();
            int result = 0;
            global::System.Data.DataSet backupDataSet = null;
            if (this.GetBackupOnUpdate())
            {
                backupDataSet = new global::System.Data.DataSet();
                backupDataSet.Merge(dataSet);
            }
            try {
                global::System.Data.DataRow[] allChangedRowsArray = default(global::System.Data.DataRow[]);
                global::System.Data.DataRow[] allAddedRowsArray = default(global::System.Data.DataRow[]);
                if ((this._tableAdapter01 != null)) {
                    provider[this._tableAdapter01] = this._tableAdapter01.GetConnection();
                    this._tableAdapter01.SetConnection(((global::System.Data.SqlClient.SqlConnection)(workConnection)));
                    this._tableAdapter01.SetTransaction(((global::System.Data.SqlClient.SqlTransaction)(workTransaction)));
                    if (this._tableAdapter01.GetDataAdapter().AcceptChangesDuringUpdate) {
                        this._tableAdapter01.GetDataAdapter().AcceptChangesDuringUpdate = false;
                        toClear.Add(this._tableAdapter01.GetDataAdapter());
                    }
                }
                if ((this._tableAdapter02 != null)) {
                    provider[this._tableAdapter02] = this._tableAdapter02.Connection();
                    this._tableAdapter02.SetConnection(((global::System.Data.SqlClient.SqlConnection)(workConnection)));
                    this._tableAdapter02.SetTransaction(((global::System.Data.SqlClient.SqlTransaction)(workTransaction)));
                    if (this._tableAdapter02.DataAdapter().AcceptChangesDuringUpdate) {
                        this._tableAdapter02.DataAdapter().AcceptChangesDuringUpdate = false;
                        toClear.Add(this._tableAdapter02.DataAdapter());
                    }
                }
                if ((this._tableAdapter03 != null)) {
                    provider[this._tableAdapter03] = this._tableAdapter03.GetConnection();
                    this._tableAdapter03.SetConnection(((global::System.Data.SqlClient.SqlConnection)(workConnection)));
                    this._tableAdapter03.SetTransaction(((global::System.Data.SqlClient.SqlTransaction)(workTransaction)));
                    if (this._tableAdapter03.GetAdapter().AcceptChangesDuringUpdate) {
                        this._tableAdapter03.GetAdapter().AcceptChangesDuringUpdate = false;
                        toClear.Add(this._tableAdapter03.GetAdapter());
                    }
                }
                if ((this._tableAdapter04 != null)) {
                    provider[this._tableAdapter04] = this._tableAdapter04.GetConnection();
                    this._tableAdapter04.SetConnection(((global::System.Data.SqlClient.SqlConnection)(workConnection)));
                    this._tableAdapter04.SetTransaction(((global::System.Data.SqlClient.SqlTransaction)(workTransaction)));
                    if (this._tableAdapter04.GetAdapter().AcceptChangesDuringUpdate) {
                        this._tableAdapter04.GetAdapter().AcceptChangesDuringUpdate = false;
                        toClear.Add(this._tableAdapter04.GetAdapter());
                    }
                }
                if ((this._tableAdapter05 != null)) {
                    provider[this._tableAdapter05] = this._tableAdapter05.GetConnection();
                    this._tableAdapter05.SetConnection(((global::System.Data.SqlClient.SqlConnection)(workConnection)));
                    this._tableAdapter05.SetTransaction(((global::System.Data.SqlClient.SqlTransaction)(workTransaction)));
                    if (this._tableAdapter05.GetAdapter().AcceptChangesDuringUpdate) {
                        this._tableAdapter05.GetAdapter().AcceptChangesDuringUpdate = false;
                        toClear.Add(this._tableAdapter05.GetAdapter());
                    }
                }
                if ((this._tableAdapter06 != null)) {
                    provider[this._tableAdapter06] = this._tableAdapter06.GetConnection();
                    this._tableAdapter06.SetConnection(((global::System.Data.SqlClient.SqlConnection)(workConnection)));
                    this._tableAdapter06.SetTransaction(((global::System.Data.SqlClient.SqlTransaction)(workTransaction)));
                    if (this._tableAdapter06.GetDataAdapter().AcceptChangesDuringUpdate) {
                        this._tableAdapter06.GetDataAdapter().AcceptChangesDuringUpdate = false;
                        toClear.Add(this._tableAdapter06.GetDataAdapter());
                    }
                }
                if ((this._tableAdapter07 != null)) {
                    provider[this._tableAdapter07] = this._tableAdapter07.GetConnection();
                    this._tableAdapter07.SetConnection(((global::System.Data.SqlClient.SqlConnection)(workConnection)));
                    this._tableAdapter07.SetTransaction(((global::System.Data.SqlClient.SqlTransaction)(workTransaction)));
                    if (this._tableAdapter07.GetAdapter().AcceptChangesDuringUpdate) {
                        this._tableAdapter07.GetAdapter().AcceptChangesDuringUpdate = false;
                        toClear.Add(this._tableAdapter07.GetAdapter());
                    }
                }
                if ((this._tableAdapter08 != null)) {
                    provider[this._tableAdapter08] = this._tableAdapter08.GetConnection();
                    this._tableAdapter08.SetConnection(((global::System.Data.SqlClient.SqlConnection)(workConnection)));
                    this._tableAdapter08.SetTransaction(((global::System.Data.SqlClient.SqlTransaction)(workTransaction)));
                    if (this._tableAdapter08.GetAdapter().AcceptChangesDuringUpdate) {
                        this._tableAdapter08.GetAdapter().AcceptChangesDuringUpdate = false;
                        toClear.Add(this._tableAdapter08.GetAdapter());
                    }
                }
                if ((this._tableAdapter09 != null)) {
                    provider[this._tableAdapter09] = this._tableAdapter09.GetConnection();
                    this._tableAdapter09.SetConnection(((global::System.Data.SqlClient.SqlConnection)(workConnection)));
                    this._tableAdapter09.SetTransaction(((global::System.Data.SqlClient.SqlTransaction)(workTransaction)));
                    if (this._tableAdapter09.GetDataAdapter().AcceptChangesDuringUpdate) {
                        this._tableAdapter09.GetDataAdapter().AcceptChangesDuringUpdate = false;
                        toClear.Add(this._tableAdapter09.GetDataAdapter());
                    }
                }
                if ((this._tableAdapter10 != null)) {
                    provider[this._tableAdapter10] = this._tableAdapter10.GetConnection();
                    this._tableAdapter10.SetConnection(((global::System.Data.SqlClient.SqlConnection)(workConnection)));
                    this._tableAdapter10.SetTransaction(((global::System.Data.SqlClient.SqlTransaction)(workTransaction)));
                    if (this._tableAdapter10.GetDataAdapter().AcceptChangesDuringUpdate) {
                        this._tableAdapter10.GetDataAdapter().AcceptChangesDuringUpdate = false;
                        toClear.Add(this._tableAdapter10.GetDataAdapter());
                    }
                }
                if ((this._tableAdapter11 != null)) {
                    provider[this._tableAdapter11] = this._tableAdapter11.GetConnection();
                    this._tableAdapter11.SetConnection(((global::System.Data.SqlClient.SqlConnection)(workConnection)));
                    this._tableAdapter11.SetTransaction(((global::System.Data.SqlClient.SqlTransaction)(workTransaction)));
                    if (this._tableAdapter11.GetAdapter().AcceptChangesDuringUpdate) {
                        this._tableAdapter11.GetAdapter().AcceptChangesDuringUpdate = false;
                        toClear.Add(this._tableAdapter11.GetAdapter());
                    }
                }
                if ((this._tableAdapter12 != null)) {
                    provider[this._tableAdapter12] = this._tableAdapter12.GetConnection();
                    this._tableAdapter12.SetConnection(((global::System.Data.SqlClient.SqlConnection)(workConnection)));
                    this._tableAdapter12.SetTransaction(((global::System.Data.SqlClient.SqlTransaction)(workTransaction)));
                    if (this._tableAdapter12.GetAdapter().AcceptChangesDuringUpdate) {
                        this._tableAdapter12.GetAdapter().AcceptChangesDuringUpdate = false;
                        toClear.Add(this._tableAdapter12.GetAdapter());
                    }
                }
                if ((this._tableAdapter13 != null)) {
                    provider[this._tableAdapter13] = this._tableAdapter13.GetConnection();
                    this._tableAdapter13.SetConnection(((global::System.Data.SqlClient.SqlConnection)(workConnection)));
                    this._tableAdapter13.SetTransaction(((global::System.Data.SqlClient.SqlTransaction)(workTransaction)));
                    if (this._tableAdapter13.GetDataAdapter().AcceptChangesDuringUpdate) {
                        this._tableAdapter13.GetDataAdapter().AcceptChangesDuringUpdate = false;
                        toClear.Add(this._tableAdapter13.GetDataAdapter());
                    }
                }
                if ((this._tableAdapter14 != null)) {
                    provider[this._tableAdapter14] = this._tableAdapter14.GetConnection();
                    this._tableAdapter14.SetConnection(((global::System.Data.SqlClient.SqlConnection)(workConnection)));
                    this._tableAdapter14.SetTransaction(((global::System.Data.SqlClient.SqlTransaction)(workTransaction)));
                    if (this._tableAdapter14.GetDataAdapter().AcceptChangesDuringUpdate) {
                        this._tableAdapter14.GetDataAdapter().AcceptChangesDuringUpdate = false;
                        toClear.Add(this._tableAdapter14.GetDataAdapter());
                    }
                }
                if ((this._tableAdapter15 != null)) {
                    provider[this._tableAdapter15] = this._tableAdapter15.GetConnection();
                    this._tableAdapter15.SetConnection(((global::System.Data.SqlClient.SqlConnection)(workConnection)));
                    this._tableAdapter15.SetTransaction(((global::System.Data.SqlClient.SqlTransaction)(workTransaction)));
                    if (this._tableAdapter15.GetAdapter().AcceptChangesDuringUpdate) {
                        this._tableAdapter15.GetAdapter().AcceptChangesDuringUpdate = false;
                        toClear.Add(this._tableAdapter15.GetAdapter());
                    }
                }
                if ((this._tableAdapter16 != null)) {
                    provider[this._tableAdapter16] = this._tableAdapter16.GetConnection();
                    this._tableAdapter16.SetConnection(((global::System.Data.SqlClient.SqlConnection)(workConnection)));
                    this._tableAdapter16.SetTransaction(((global::System.Data.SqlClient.SqlTransaction)(workTransaction)));
                    if (this._tableAdapter16.GetAdapter().AcceptChangesDuringUpdate) {
                        this._tableAdapter16.GetAdapter().AcceptChangesDuringUpdate = false;
                        toClear.Add(this._tableAdapter16.GetAdapter());
                    }
                }
                if ((this._tableAdapter17 != null)) {
                    provider[this._tableAdapter17] = this._tableAdapter17.GetConnection();
                    this._tableAdapter17.SetConnection(((global::System.Data.SqlClient.SqlConnection)(workConnection)));
                    this._tableAdapter17.SetTransaction(((global::System.Data.SqlClient.SqlTransaction)(workTransaction)));
                    if (this._tableAdapter17.GetAdapter().AcceptChangesDuringUpdate) {
                        this._tableAdapter17.GetAdapter().AcceptChangesDuringUpdate = false;
                        toClear.Add(this._tableAdapter17.GetAdapter());
                    }
                }
                if ((this._tableAdapter18 != null)) {
                    provider[this._tableAdapter18] = this._tableAdapter18.GetConnection();
                    this._tableAdapter18.SetConnection(((global::System.Data.SqlClient.SqlConnection)(workConnection)));
                    this._tableAdapter18.SetTransaction(((global::System.Data.SqlClient.SqlTransaction)(workTransaction)));
                    if (this._tableAdapter18.GetDataAdapter().AcceptChangesDuringUpdate) {
                        this._tableAdapter18.GetDataAdapter().AcceptChangesDuringUpdate = false;
                        toClear.Add(this._tableAdapter18.GetDataAdapter());
                    }
                }
                if ((this.GetUpdateOrder() == UpdateOrder.UpdateInsertedDeleted)) {
                    result = (result + this.UpdateUpdatedRows(dataSet, allChangedRows, allAddedRows));
                    result = (result + this.UpdateInsertedRows(dataSet, allAddedRows));
                }
                else {
                    result = (result + this.UpdateInsertedRows(dataSet, allAddedRows));
                    result = (result + this.UpdateUpdatedRows(dataSet, allChangedRows, allAddedRows));
                }
                result = (result + this.UpdateDeletedRows(dataSet, allChangedRows));
                // Commit all the changes made to the database.
                workTransaction.Commit();
                // Update cached data with changes made.
                if ((0 < allAddedRows.Count)) {
                    allAddedRowsArray = new global::System.Data.DataRow[allAddedRows.Count];
                    allAddedRows.CopyTo(allAddedRowsArray);
                    for (int i = 0; (i < allAddedRowsArray.Length); i = (i + 1)) {
                        global::System.Data.DataRow row = allAddedRowsArray[i];
                        row.AcceptChanges();
                    }
                }
                if ((0 < allChangedRows.Count)) {
                    allChangedRowsArray = new global::System.Data.DataRow[allChangedRows.Count];
                    allChangedRows.CopyTo(allChangedRowsArray);
                    for (int i = 0; (i < allChangedRowsArray.Length); i = (i + 1)) {
                        global::System.Data.DataRow row = allChangedRowsArray[i];
                        row.AcceptChanges();
                    }
                }
            }
            catch (global::System.Exception ex) {
                workTransaction.Rollback();
                if (this.GetBackupOnUpdate())
                {
                    global::System.Diagnostics.Debug.Assert(backupDataSet != null);
                    dataSet.Clear();
                    dataSet.Merge(backupDataSet);
                }
                else {
                    if ((0 < allAddedRows.Count)) {
                        global::System.Data.DataRow[] allAddedRowsArray = new global::System.Data.DataRow[allAddedRows.Count];
                        allAddedRows.CopyTo(allAddedRowsArray);
                        for (int i = 0; (i < allAddedRowsArray.Length); i = (i + 1)) {
                            global::System.Data.DataRow row = allAddedRowsArray[i];
                            row.AcceptChanges();
                            row.SetAdded();
                        }
                    }
                }
                throw ex;
            }
            finally {
                if (connectionWasClosed)
                {
                    workConnection.Close();
                }
                if ((this._tableAdapter01 != null)) {
                    this._tableAdapter01.SetConnection(((global::System.Data.SqlClient.SqlConnection)(provider[this._tableAdapter01])));
                    this._tableAdapter01.SetTransaction(null);
                }
                if ((this._tableAdapter02 != null)) {
                    this._tableAdapter02.SetConnection(((global::System.Data.SqlClient.SqlConnection)(provider[this._tableAdapter02])));
                    this._tableAdapter02.SetTransaction(null);
                }
                if ((this._tableAdapter03 != null)) {
                    this._tableAdapter03.SetConnection(((global::System.Data.SqlClient.SqlConnection)(provider[this._tableAdapter03])));
                    this._tableAdapter03.SetTransaction(null);
                }
                if ((this._tableAdapter04 != null)) {
                    this._tableAdapter04.SetConnection(((global::System.Data.SqlClient.SqlConnection)(provider[this._tableAdapter04])));
                    this._tableAdapter04.SetTransaction(null);
                }
                if ((this._tableAdapter05 != null)) {
                    this._tableAdapter05.SetConnection(((global::System.Data.SqlClient.SqlConnection)(provider[this._tableAdapter05])));
                    this._tableAdapter05.SetTransaction(null);
                }
                if ((this._tableAdapter06 != null)) {
                    this._tableAdapter06.SetConnection(((global::System.Data.SqlClient.SqlConnection)(provider[this._tableAdapter06])));
                    this._tableAdapter06.SetTransaction(null);
                }
                if ((this._tableAdapter07 != null)) {
                    this._tableAdapter07.SetConnection(((global::System.Data.SqlClient.SqlConnection)(provider[this._tableAdapter07])));
                    this._tableAdapter07.SetTransaction(null);
                }
                if ((this._tableAdapter08 != null)) {
                    this._tableAdapter08.SetConnection(((global::System.Data.SqlClient.SqlConnection)(provider[this._tableAdapter08])));
                    this._tableAdapter08.SetTransaction(null);
                }
                if ((this._tableAdapter09 != null)) {
                    this._tableAdapter09.SetConnection(((global::System.Data.SqlClient.SqlConnection)(provider[this._tableAdapter09])));
                    this._tableAdapter09.SetTransaction(null);
                }
                if ((this._tableAdapter10 != null)) {
                    this._tableAdapter10.SetConnection(((global::System.Data.SqlClient.SqlConnection)(provider[this._tableAdapter10])));
                    this._tableAdapter10.SetTransaction(null);
                }
                if ((this._tableAdapter11 != null)) {
                    this._tableAdapter11.SetConnection(((global::System.Data.SqlClient.SqlConnection)(provider[this._tableAdapter11])));
                    this._tableAdapter11.SetTransaction(null);
                }
                if ((this._tableAdapter12 != null)) {
                    this._tableAdapter12.SetConnection(((global::System.Data.SqlClient.SqlConnection)(provider[this._tableAdapter12])));
                    this._tableAdapter12.SetTransaction(null);
                }
                if ((this._tableAdapter13 != null)) {
                    this._tableAdapter13.SetConnection(((global::System.Data.SqlClient.SqlConnection)(provider[this._tableAdapter13])));
                    this._tableAdapter13.SetTransaction(null);
                }
                if ((this._tableAdapter14 != null)) {
                    this._tableAdapter14.SetConnection(((global::System.Data.SqlClient.SqlConnection)(provider[this._tableAdapter14])));
                    this._tableAdapter14.SetTransaction(null);
                }
                if ((this._tableAdapter15 != null)) {
                    this._tableAdapter15.SetConnection(((global::System.Data.SqlClient.SqlConnection)(provider[this._tableAdapter15])));
                    this._tableAdapter15.SetTransaction(null);
                }
                if ((this._tableAdapter16 != null)) {
                    this._tableAdapter16.SetConnection(((global::System.Data.SqlClient.SqlConnection)(provider[this._tableAdapter16])));
                    this._tableAdapter16.SetTransaction(null);
                }
                if ((this._tableAdapter17 != null)) {
                    this._tableAdapter17.SetConnection(((global::System.Data.SqlClient.SqlConnection)(provider[this._tableAdapter17])));
                    this._tableAdapter17.SetTransaction(null);
                }
                if ((this._tableAdapter18 != null)) {
                    this._tableAdapter18.SetConnection(((global::System.Data.SqlClient.SqlConnection)(provider[this._tableAdapter18])));
                    this._tableAdapter18.SetTransaction(null);
                }
                if ((0 < toClear.Count)) {
                    global::System.Data.Common.DataAdapter[] adapters = new global::System.Data.Common.DataAdapter[toClear.Count];
                    toClear.CopyTo(adapters);
                    for (int i = 0; (i < adapters.Length); i = (i + 1)) {
                        global::System.Data.Common.DataAdapter adapter = adapters[i];
                        adapter.AcceptChangesDuringUpdate = true;
                    }
                }
            }
            return result;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        protected void SortSelfReferenceRows(global::System.Data.DataRow[] rows, global::System.Data.DataRelation relation, bool childFirst) {
            global::System.Array.Sort(rows, new RowParentComparer(relation, childFirst));
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        protected bool ConnectionMatches(global::System.Data.IDbConnection inputConnection) {
            if ((this._connection != null)) {
                return true;
            }
            if (((this.GetConnection() == null) 
                        || (inputConnection == null))) {
                return true;
            }
            if (string.Equals(this.GetConnection().ConnectionString, inputConnection.ConnectionString, global::System.StringComparison.Ordinal)) {
                return true;
            }
            return false;
        }
        
        /// <summary>
        ///Update Order Option
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        public enum UpdateOrder {
            
            InsertUpdateDelete = 0,
            
            UpdateInsertedDeleted = 1,
        }
        
        /// <summary>
        ///Used to sort self-referenced table's rows
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        private sealed class RowParentComparer : global::System.Collections.Generic.IComparer<global::System.Data.DataRow> {
            
            private global::System.Data.DataRelation _relation;

            private int _childFirst;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            internal RowParentComparer(global::System.Data.DataRelation relation, bool childFirst) {
                this._relation = relation;
                if (childFirst)
                {
                    this._childFirst = -1;
                }
                else {
                    this._childFirst = 1;
                }
            }
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            private global::System.Data.DataRow GetRoot(global::System.Data.DataRow row, out int distance) {
                global::System.Data.DataRow root = row;
                distance = 0;

                global::System.Collections.Generic.IDictionary<global::System.Data.DataRow, global::System.Data.DataRow> cycleCheck = new global::System.Collections.Generic.Dictionary<global::System.Data.DataRow, global::System.Data.DataRow>();
                cycleCheck[row] = row;

                global::System.Data.DataRow parent = row.GetParentRow(this._relation, global::System.Data.DataRowVersion.Default);
                while (((parent != null) 
                            && (cycleCheck.ContainsKey(parent) == false))) {
                    distance = distance + 1;
                    root = parent;
                    cycleCheck[parent] = parent;
                    parent = parent.GetParentRow(this._relation, global::System.Data.DataRowVersion.Default);
                }
                if ((distance == 0)) {
                    cycleCheck.Clear();
                    cycleCheck[row] = row;
                    parent = row.GetParentRow(_relation, global::System.Data.DataRowVersion.Original);
                    while (((parent != null) 
                                && (cycleCheck.ContainsKey(parent) == false))) {
                        distance = distance + 1;
                        root = parent;
                        cycleCheck[parent] = parent;
                        parent = parent.GetParentRow(this._relation, global::System.Data.DataRowVersion.Original);
                    }
                }
                return root;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public int Compare(global::System.Data.DataRow row1, global::System.Data.DataRow row2) {
                if (object.ReferenceEquals(row1, row2)) {
                    return 0;
                }
                if ((row1 == null)) {
                    return -1;
                }
                if ((row2 == null)) {
                    return 1;
                }
                int distance1 = 0;

                // GetRoot will determine the hierarchial distance for the current row (how deeply 
                // it is nested in the tree), and will return the root of the tree.
                global::System.Data.DataRow root1 = GetRoot(row1, out distance1);
                int distance2 = 0;
                global::System.Data.DataRow root2 = GetRoot(row2, out distance2);

                // If the rows are part of the same tree, just return the comparison of their distances
                // from the root, multiplied by the childfirst comparer (-1 or 1).
                if (object.ReferenceEquals(root1, root2)) {
                    return (this._childFirst * distance1.CompareTo(distance2));
                }
                // If the two rows are from different trees, compare the trees.  If root1 occurs first
                // in the table, return -1; else return 1.
                if ((root1.Table.Rows.IndexOf(root1) < root2.Table.Rows.IndexOf(root2))) {
                    return -1;
                }
                else {
                    return 1;
                }
            }
        }
    }
