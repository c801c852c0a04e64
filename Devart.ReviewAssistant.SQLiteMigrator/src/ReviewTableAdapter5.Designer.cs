/// <summary>
///Represents the connection and commands used to retrieve and save data.
///</summary>
[global::System.ComponentModel.ToolboxItem(true)]
[global::System.ComponentModel.DataObjectAttribute(true)]
[global::System.ComponentModel.DesignerAttribute("Microsoft.VSDesigner.DataSource.Design.TableAdapterDesigner, Microsoft.VSDesigner" +
    ", Version=10.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
[global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
public sealed class ReviewTableAdapter5 : global::System.ComponentModel.Component {

    private global::System.Data.SqlClient.SqlDataAdapter adapter;

    private global::System.Data.SqlClient.SqlConnection connection;

    private global::System.Data.SqlClient.SqlTransaction transaction;

    private global::System.Data.SqlClient.SqlCommand[] commandCollection;

    private bool clearBeforeFill;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
    public ReviewTableAdapter5() {
        this.SetClearBeforeFill(true);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
    private void InitAdapter() {
        this.adapter = new global::System.Data.SqlClient.SqlDataAdapter();
        global::System.Data.Common.DataTableMapping tableMapping = new global::System.Data.Common.DataTableMapping();
        tableMapping.SourceTable = "Table";
        tableMapping.DataSetTable = "ReviewAssistant";
        tableMapping.ColumnMappings.Add("Id", "Id");
        tableMapping.ColumnMappings.Add("Comment", "Comment");
        tableMapping.ColumnMappings.Add("History", "History");
        tableMapping.ColumnMappings.Add("LicenseType", "LicenseType");
        tableMapping.ColumnMappings.Add("OptionsId", "OptionsId");
        tableMapping.ColumnMappings.Add("DateShowLicenseWizard", "DateShowLicenseWizard");
        tableMapping.ColumnMappings.Add("RSN", "RSN");
        tableMapping.ColumnMappings.Add("ID", "ID");
        tableMapping.ColumnMappings.Add("VersionID", "VersionID");
        this.adapter.TableMappings.Add(tableMapping);
        this.adapter.DeleteCommand = new global::System.Data.SqlClient.SqlCommand();
        this.adapter.DeleteCommand.Connection = this.GetConnection();
        this.adapter.DeleteCommand.CommandText = @"DELETE FROM [ReviewAssistant] WHERE (([Id] = @Original_Id) AND ((@IsNull_Comment = 1 AND [Comment] IS NULL) OR ([Comment] = @Original_Comment)) AND ((@IsNull_OptionsId = 1 AND [OptionsId] IS NULL) OR ([OptionsId] = @Original_OptionsId)) AND ((@IsNull_DateShowLicenseWizard = 1 AND [DateShowLicenseWizard] IS NULL) OR ([DateShowLicenseWizard] = @Original_DateShowLicenseWizard)) AND ((@IsNull_RSN = 1 AND [RSN] IS NULL) OR ([RSN] = @Original_RSN)) AND ((@IsNull_ID = 1 AND [ID] IS NULL) OR ([ID] = @Original_ID)) AND ((@IsNull_VersionID = 1 AND [VersionID] IS NULL) OR ([VersionID] = @Original_VersionID)) AND (([LicenseState] = @Original_LicenseState) OR ([LicenseState] IS NULL AND @Original_LicenseState IS NULL)) AND (([RequestCount] = @Original_RequestCount) OR ([RequestCount] IS NULL AND @Original_RequestCount IS NULL)))";
        this.adapter.DeleteCommand.CommandType = global::System.Data.CommandType.Text;
        this.adapter.DeleteCommand.Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Original_Id", global::System.Data.SqlDbType.UniqueIdentifier, 0, global::System.Data.ParameterDirection.Input, 0, 0, "Id", global::System.Data.DataRowVersion.Original, false, null, "", "", ""));
        this.adapter.DeleteCommand.Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Original_OptionsId", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicenseType", global::System.Data.DataRowVersion.Original, false, null, "", "", ""));
        this.adapter.DeleteCommand.Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Original_DateShowLicenseWizard", global::System.Data.SqlDbType.UniqueIdentifier, 0, global::System.Data.ParameterDirection.Input, 0, 0, "OptionsId", global::System.Data.DataRowVersion.Original, false, null, "", "", ""));
        this.adapter.DeleteCommand.Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Original_RSN", global::System.Data.SqlDbType.DateTime, 0, global::System.Data.ParameterDirection.Input, 0, 0, "DateShowLicenseWizard", global::System.Data.DataRowVersion.Original, false, null, "", "", ""));
        this.adapter.DeleteCommand.Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Original_ID", global::System.Data.SqlDbType.DateTime, 0, global::System.Data.ParameterDirection.Input, 0, 0, "RSN", global::System.Data.DataRowVersion.Original, false, null, "", "", ""));
        this.adapter.DeleteCommand.Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Original_VersionID", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ID", global::System.Data.DataRowVersion.Original, false, null, "", "", ""));
        this.adapter.DeleteCommand.Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Original_LicenseState", global::System.Data.SqlDbType.Bit, 0, global::System.Data.ParameterDirection.Input, 0, 0, "VersionID", global::System.Data.DataRowVersion.Original, false, null, "", "", ""));
        this.adapter.InsertCommand = new global::System.Data.SqlClient.SqlCommand();
        this.adapter.InsertCommand.Connection = this.GetConnection();
        this.adapter.InsertCommand.CommandText = "INSERT INTO [ReviewAssistant] ([Id], [Comment], [History], [LicenseType], [Option" +
            "sId], [DateShowLicenseWizard], [RSN], [ID], [VersionID], [LicenseState], [Reques" +
            "tCount]) VALUES (@Id, @Comment, @History, @LicenseType, @OptionsId, @DateShowLic" +
            "enseWizard, @RSN, @ID, @VersionID, @LicenseState, @RequestCount)";
        this.adapter.InsertCommand.CommandType = global::System.Data.CommandType.Text;
        this.adapter.InsertCommand.Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Id", global::System.Data.SqlDbType.UniqueIdentifier, 0, global::System.Data.ParameterDirection.Input, 0, 0, "Id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
        this.adapter.InsertCommand.Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Comment", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "Comment", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
        this.adapter.InsertCommand.Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@History", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "History", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
        this.adapter.InsertCommand.Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@LicenseType", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicenseType", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
        this.adapter.InsertCommand.Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@OptionsId", global::System.Data.SqlDbType.UniqueIdentifier, 0, global::System.Data.ParameterDirection.Input, 0, 0, "OptionsId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
        this.adapter.InsertCommand.Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@DateShowLicenseWizard", global::System.Data.SqlDbType.DateTime, 0, global::System.Data.ParameterDirection.Input, 0, 0, "DateShowLicenseWizard", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
        this.adapter.InsertCommand.Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@RSN", global::System.Data.SqlDbType.DateTime, 0, global::System.Data.ParameterDirection.Input, 0, 0, "RSN", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
        this.adapter.InsertCommand.Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ID", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ID", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
        this.adapter.InsertCommand.Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@VersionID", global::System.Data.SqlDbType.Bit, 0, global::System.Data.ParameterDirection.Input, 0, 0, "VersionID", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
        this.adapter.UpdateCommand = new global::System.Data.SqlClient.SqlCommand();
        this.adapter.UpdateCommand.Connection = this.GetConnection();
        this.adapter.UpdateCommand.CommandText = @"UPDATE [ReviewAssistant] SET [Id] = @Id, [Comment] = @Comment, [History] = @History, [LicenseType] = @LicenseType, [OptionsId] = @OptionsId, [DateShowLicenseWizard] = @DateShowLicenseWizard, [RSN] = @RSN, [ID] = @ID, [VersionID] = @VersionID, [LicenseState] = @LicenseState, [RequestCount] = @RequestCount WHERE (([Id] = @Original_Id) AND ((@IsNull_Comment = 1 AND [Comment] IS NULL) OR ([Comment] = @Original_Comment)) AND ((@IsNull_OptionsId = 1 AND [OptionsId] IS NULL) OR ([OptionsId] = @Original_OptionsId)) AND ((@IsNull_DateShowLicenseWizard = 1 AND [DateShowLicenseWizard] IS NULL) OR ([DateShowLicenseWizard] = @Original_DateShowLicenseWizard)) AND ((@IsNull_RSN = 1 AND [RSN] IS NULL) OR ([RSN] = @Original_RSN)) AND ((@IsNull_ID = 1 AND [ID] IS NULL) OR ([ID] = @Original_ID)) AND ((@IsNull_VersionID = 1 AND [VersionID] IS NULL) OR ([VersionID] = @Original_VersionID)) AND (([LicenseState] = @Original_LicenseState) OR ([LicenseState] IS NULL AND @Original_LicenseState IS NULL)) AND (([RequestCount] = @Original_RequestCount) OR ([RequestCount] IS NULL AND @Original_RequestCount IS NULL))); SELECT  R.Id, R.Comment, R.History, R.LicenseType, R.OptionsId, R.DateShowLicenseWizard, DateDiff(ms, CONVERT(datetime, R.RSN / (3600.0 * 24 * 10000000), 101) , CONVERT(datetime, GETDATE(), 101)) FROM ReviewAssistant as R WHERE R.ID = SYSTEM_USER()";
        this.adapter.UpdateCommand.CommandType = global::System.Data.CommandType.Text;
        this.adapter.UpdateCommand.Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Id", global::System.Data.SqlDbType.UniqueIdentifier, 0, global::System.Data.ParameterDirection.Input, 0, 0, "Id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
        this.adapter.UpdateCommand.Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Comment", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "Comment", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
        this.adapter.UpdateCommand.Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@History", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "History", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
        this.adapter.UpdateCommand.Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@LicenseType", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicenseType", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
        this.adapter.UpdateCommand.Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@OptionsId", global::System.Data.SqlDbType.UniqueIdentifier, 0, global::System.Data.ParameterDirection.Input, 0, 0, "OptionsId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
        this.adapter.UpdateCommand.Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@DateShowLicenseWizard", global::System.Data.SqlDbType.DateTime, 0, global::System.Data.ParameterDirection.Input, 0, 0, "DateShowLicenseWizard", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
        this.adapter.UpdateCommand.Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@RSN", global::System.Data.SqlDbType.DateTime, 0, global::System.Data.ParameterDirection.Input, 0, 0, "RSN", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
        this.adapter.UpdateCommand.Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ID", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ID", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
        this.adapter.UpdateCommand.Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@VersionID", global::System.Data.SqlDbType.Bit, 0, global::System.Data.ParameterDirection.Input, 0, 0, "VersionID", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
        this.adapter.UpdateCommand.Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Original_Id", global::System.Data.SqlDbType.UniqueIdentifier, 0, global::System.Data.ParameterDirection.Input, 0, 0, "Id", global::System.Data.DataRowVersion.Original, false, null, "", "", ""));
        this.adapter.UpdateCommand.Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Original_OptionsId", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicenseType", global::System.Data.DataRowVersion.Original, false, null, "", "", ""));
        this.adapter.UpdateCommand.Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Original_DateShowLicenseWizard", global::System.Data.SqlDbType.UniqueIdentifier, 0, global::System.Data.ParameterDirection.Input, 0, 0, "OptionsId", global::System.Data.DataRowVersion.Original, false, null, "", "", ""));
        this.adapter.UpdateCommand.Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Original_RSN", global::System.Data.SqlDbType.DateTime, 0, global::System.Data.ParameterDirection.Input, 0, 0, "DateShowLicenseWizard", global::System.Data.DataRowVersion.Original, false, null, "", "", ""));
        this.adapter.UpdateCommand.Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Original_ID", global::System.Data.SqlDbType.DateTime, 0, global::System.Data.ParameterDirection.Input, 0, 0, "RSN", global::System.Data.DataRowVersion.Original, false, null, "", "", ""));
        this.adapter.UpdateCommand.Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Original_VersionID", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ID", global::System.Data.DataRowVersion.Original, false, null, "", "", ""));
        this.adapter.UpdateCommand.Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Original_LicenseState", global::System.Data.SqlDbType.Bit, 0, global::System.Data.ParameterDirection.Input, 0, 0, "VersionID", global::System.Data.DataRowVersion.Original, false, null, "", "", ""));
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
    private void InitConnection() {
        this.connection = new global::System.Data.SqlClient.SqlConnection();
        this.connection.ConnectionString = global::Devart.ReviewAssistant.SQLiteMigrator.Properties.Settings.Default.ReviewAssistantConnectionString;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
    private void InitCommandCollection() {
        this.commandCollection = new global::System.Data.SqlClient.SqlCommand[1];
        this.commandCollection[0] = new global::System.Data.SqlClient.SqlCommand();
        this.commandCollection[0].Connection = this.GetConnection();
        this.commandCollection[0].CommandText = "SELECT  r.Id, r.Comment, r.History, r.LicenseType, r.OptionsId, r.DateShowLicense" +
            "Wizard, DateDiff(ms, CONVERT(datetime, r.RSN / (3600.0 * 24 * 10000000), 101) , " +
            "CONVERT(datetime, GETDATE(), 101)), r.ID, r.VersionID, r.LicenseState, r.Request" +
            "Count FROM ReviewAssistant as r WHERE R.ID = SYSTEM_USER()";
        this.commandCollection[0].CommandType = global::System.Data.CommandType.Text;
    }

    protected internal global::System.Data.SqlClient.SqlDataAdapter GetDataAdapter() {
        if ((this.adapter == null)) {
            this.InitAdapter();
        }
        return this.adapter;
    }

    internal global::System.Data.SqlClient.SqlConnection GetConnection() {
        if ((this.connection == null)) {
            this.InitConnection();
        }
        return this.connection;
    }

    internal void SetConnection(global::System.Data.SqlClient.SqlConnection value) {
        this.connection = value;
        if ((this.GetDataAdapter().InsertCommand != null)) {
            this.GetDataAdapter().InsertCommand.Connection = value;
        }
        if ((this.GetDataAdapter().DeleteCommand != null)) {
            this.GetDataAdapter().DeleteCommand.Connection = value;
        }
        if ((this.GetDataAdapter().UpdateCommand != null)) {
            this.GetDataAdapter().UpdateCommand.Connection = value;
        }
        for (int i = 0; (i < this.GetCommands().Length); i = (i + 1)) {
            if ((this.GetCommands()[i] != null)) {
                this.GetCommands()[i].Connection = value;
            }
        }
    }

    internal global::System.Data.SqlClient.SqlTransaction GetTransaction() {
        return this.transaction;
    }

    internal void SetTransaction(global::System.Data.SqlClient.SqlTransaction value) {
        this.transaction = value;
        for (int i = 0; (i < this.GetCommands().Length); i = (i + 1)) {
            this.GetCommands()[i].Transaction = this.transaction;
        }
        if (((this.GetDataAdapter() != null)
                    && (this.GetDataAdapter().DeleteCommand != null))) {
            this.GetDataAdapter().DeleteCommand.Transaction = this.transaction;
        }
        if (((this.GetDataAdapter() != null)
                    && (this.GetDataAdapter().InsertCommand != null))) {
            this.GetDataAdapter().InsertCommand.Transaction = this.transaction;
        }
        if (((this.GetDataAdapter() != null)
                    && (this.GetDataAdapter().UpdateCommand != null))) {
            this.GetDataAdapter().UpdateCommand.Transaction = this.transaction;
        }
    }

    protected global::System.Data.SqlClient.SqlCommand[] GetCommands() {
        if ((this.commandCollection == null)) {
            this.InitCommandCollection();
        }
        return this.commandCollection;
    }

    public bool GetClearBeforeFill() {
        return this.clearBeforeFill;
    }

    public void SetClearBeforeFill(bool value) {
        this.clearBeforeFill = value;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
    [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
    [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Fill, true)]
    public int Fill9(Devart.ReviewAssistant.SQLiteMigrator.ReviewAssistantDataSet.ReviewDataTable dataTable) {
        this.GetDataAdapter().SelectCommand = this.GetCommands()[0];
        if ((this.GetClearBeforeFill() == true)) {
            dataTable.Clear();
        }
        int returnValue = this.GetDataAdapter().Fill(dataTable);
        return returnValue;
    }
    
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
    [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
    [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Select, true)]
    public Devart.ReviewAssistant.SQLiteMigrator.ReviewAssistantDataSet.ReviewDataTable GetData() {
        this.GetDataAdapter().SelectCommand = this.GetCommands()[0];
        Devart.ReviewAssistant.SQLiteMigrator.ReviewAssistantDataSet.ReviewDataTable dataTable = new Devart.ReviewAssistant.SQLiteMigrator.ReviewAssistantDataSet.ReviewDataTable();
        this.GetDataAdapter().Fill(dataTable);
        return dataTable;
    }
    
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
    [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
    public int UpdateTable(Devart.ReviewAssistant.SQLiteMigrator.ReviewAssistantDataSet.ReviewDataTable dataTable) {
        return this.GetDataAdapter().Update(dataTable);
    }
    
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
    [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
    public int UpdateDataSet(Devart.ReviewAssistant.SQLiteMigrator.ReviewAssistantDataSet dataSet) {
        return this.GetDataAdapter().Update(dataSet, "ReviewAssistant");
    }
    
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
    [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
    public int UpdateRow(global::System.Data.DataRow dataRow) {
        return this.GetDataAdapter().Update(new global::System.Data.DataRow[] {
                    dataRow});
    }
    
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
    [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
    public int UpdateRows(global::System.Data.DataRow[] dataRows) {
        return this.GetDataAdapter().Update(dataRows);
    }
    
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
    [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
    [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Delete, true)]
    public int Delete(System.Guid Original_Id, int Original_OptionsId, System.Guid Original_DateShowLicenseWizard, System.DateTime Original_RSN, System.DateTime Original_ID, int Original_VersionID, bool Original_LicenseState) {
        this.GetDataAdapter().DeleteCommand.Parameters[0].Value = ((System.Guid)(Original_Id));
        this.GetDataAdapter().DeleteCommand.Parameters[1].Value = ((int)(Original_OptionsId));
        this.GetDataAdapter().DeleteCommand.Parameters[2].Value = ((System.Guid)(Original_DateShowLicenseWizard));
        this.GetDataAdapter().DeleteCommand.Parameters[3].Value = ((System.DateTime)(Original_RSN));
        this.GetDataAdapter().DeleteCommand.Parameters[4].Value = ((System.DateTime)(Original_ID));
        this.GetDataAdapter().DeleteCommand.Parameters[5].Value = ((int)(Original_VersionID));
        this.GetDataAdapter().DeleteCommand.Parameters[6].Value = ((bool)(Original_LicenseState));
        global::System.Data.ConnectionState previousConnectionState = this.GetDataAdapter().DeleteCommand.Connection.State;
        if (((this.GetDataAdapter().DeleteCommand.Connection.State & global::System.Data.ConnectionState.Open) 
                    != global::System.Data.ConnectionState.Open)) {
            this.GetDataAdapter().DeleteCommand.Connection.Open();
        }
        int returnValue;
        try {
            returnValue = this.GetDataAdapter().DeleteCommand.ExecuteNonQuery();
        }
        finally {
            if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                this.GetDataAdapter().DeleteCommand.Connection.Close();
            }
        }
        return returnValue;
    }
    
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
    [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
    [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Insert, true)]
    public int Insert(System.Guid Id, string Comment, string History, int LicenseType, System.Guid OptionsId, System.DateTime DateShowLicenseWizard, System.DateTime RSN, int ID, bool VersionID) {
        this.GetDataAdapter().InsertCommand.Parameters[0].Value = ((System.Guid)(Id));
        if ((Comment == null)) {
            this.GetDataAdapter().InsertCommand.Parameters[1].Value = global::System.DBNull.Value;
        }
        else {
            this.GetDataAdapter().InsertCommand.Parameters[1].Value = ((string)(Comment));
        }
        if ((History == null)) {
            this.GetDataAdapter().InsertCommand.Parameters[2].Value = global::System.DBNull.Value;
        }
        else {
            this.GetDataAdapter().InsertCommand.Parameters[2].Value = ((string)(History));
        }
        this.GetDataAdapter().InsertCommand.Parameters[3].Value = ((int)(LicenseType));
        this.GetDataAdapter().InsertCommand.Parameters[4].Value = ((System.Guid)(OptionsId));
        this.GetDataAdapter().InsertCommand.Parameters[5].Value = ((System.DateTime)(DateShowLicenseWizard));
        this.GetDataAdapter().InsertCommand.Parameters[6].Value = ((System.DateTime)(RSN));
        this.GetDataAdapter().InsertCommand.Parameters[7].Value = ((int)(ID));
        this.GetDataAdapter().InsertCommand.Parameters[8].Value = ((bool)(VersionID));
        global::System.Data.ConnectionState previousConnectionState = this.GetDataAdapter().InsertCommand.Connection.State;
        if (((this.GetDataAdapter().InsertCommand.Connection.State & global::System.Data.ConnectionState.Open) 
                    != global::System.Data.ConnectionState.Open)) {
            this.GetDataAdapter().InsertCommand.Connection.Open();
        }
        int returnValue;
        try {
            returnValue = this.GetDataAdapter().InsertCommand.ExecuteNonQuery();
        }
        finally {
            if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                this.GetDataAdapter().InsertCommand.Connection.Close();
            }
        }
        return returnValue;
    }
    
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
    [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
    [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, true)]
    public int UpdateRecord(System.Guid Id, string Comment, string History, int LicenseType, System.Guid OptionsId, System.DateTime DateShowLicenseWizard, System.DateTime RSN, int ID, bool VersionID, System.Guid Original_Id, int Original_OptionsId, System.Guid Original_DateShowLicenseWizard, System.DateTime Original_RSN, System.DateTime Original_ID, int Original_VersionID, bool Original_LicenseState) {
        this.GetDataAdapter().UpdateCommand.Parameters[0].Value = ((System.Guid)(Id));
        if ((Comment == null)) {
            this.GetDataAdapter().UpdateCommand.Parameters[1].Value = global::System.DBNull.Value;
        }
        else {
            this.GetDataAdapter().UpdateCommand.Parameters[1].Value = ((string)(Comment));
        }
        if ((History == null)) {
            this.GetDataAdapter().UpdateCommand.Parameters[2].Value = global::System.DBNull.Value;
        }
        else {
            this.GetDataAdapter().UpdateCommand.Parameters[2].Value = ((string)(History));
        }
        this.GetDataAdapter().UpdateCommand.Parameters[3].Value = ((int)(LicenseType));
        this.GetDataAdapter().UpdateCommand.Parameters[4].Value = ((System.Guid)(OptionsId));
        this.GetDataAdapter().UpdateCommand.Parameters[5].Value = ((System.DateTime)(DateShowLicenseWizard));
        this.GetDataAdapter().UpdateCommand.Parameters[6].Value = ((System.DateTime)(RSN));
        this.GetDataAdapter().UpdateCommand.Parameters[7].Value = ((int)(ID));
        this.GetDataAdapter().UpdateCommand.Parameters[8].Value = ((bool)(VersionID));
        this.GetDataAdapter().UpdateCommand.Parameters[9].Value = ((System.Guid)(Original_Id));
        this.GetDataAdapter().UpdateCommand.Parameters[10].Value = ((int)(Original_OptionsId));
        this.GetDataAdapter().UpdateCommand.Parameters[11].Value = ((System.Guid)(Original_DateShowLicenseWizard));
        this.GetDataAdapter().UpdateCommand.Parameters[12].Value = ((System.DateTime)(Original_RSN));
        this.GetDataAdapter().UpdateCommand.Parameters[13].Value = ((System.DateTime)(Original_ID));
        this.GetDataAdapter().UpdateCommand.Parameters[14].Value = ((int)(Original_VersionID));
        this.GetDataAdapter().UpdateCommand.Parameters[15].Value = ((bool)(Original_LicenseState));
        global::System.Data.ConnectionState previousConnectionState = this.GetDataAdapter().UpdateCommand.Connection.State;
        if (((this.GetDataAdapter().UpdateCommand.Connection.State & global::System.Data.ConnectionState.Open) 
                    != global::System.Data.ConnectionState.Open)) {
            this.GetDataAdapter().UpdateCommand.Connection.Open();
        }
        int returnValue;
        try {
            returnValue = this.GetDataAdapter().UpdateCommand.ExecuteNonQuery();
        }
        finally {
            if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                this.GetDataAdapter().UpdateCommand.Connection.Close();
            }
        }
        return returnValue;
    }
    
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
    [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
    [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, true)]
    public int UpdateKeepingId(string Comment, string History, int LicenseType, System.Guid OptionsId, System.DateTime DateShowLicenseWizard, System.DateTime RSN, int ID, bool VersionID, System.Guid Original_Id, int Original_OptionsId, System.Guid Original_DateShowLicenseWizard, System.DateTime Original_RSN, System.DateTime Original_ID, int Original_VersionID, bool Original_LicenseState) {
        return this.UpdateRecord(Original_Id, Comment, History, LicenseType, OptionsId, DateShowLicenseWizard, RSN, ID, VersionID, Original_Id, Original_OptionsId, Original_DateShowLicenseWizard, Original_RSN, Original_ID, Original_VersionID, Original_LicenseState);
    }
}
