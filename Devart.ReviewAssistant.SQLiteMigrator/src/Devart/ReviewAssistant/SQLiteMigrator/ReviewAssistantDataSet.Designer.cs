#pragma warning disable 1591

namespace Devart.ReviewAssistant.SQLiteMigrator {
    
    
    /// <summary>
    ///Represents a strongly typed in-memory cache of data.
    ///</summary>
    public sealed partial class ReviewAssistantDataSet : global::System.Data.DataSet {
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        private void InitializeClass() {
            this.DataSetName = "ReviewAssistantDataSet";
            this.Prefix = "";
            this.Namespace = "http://tempuri.org/ReviewAssistantDataSet.xsd";
            this.EnforceConstraints = true;
            this.SchemaSerializationMode = global::System.Data.SchemaSerializationMode.IncludeSchema;
            this.reviewsTable = new CommentPositionsDataTable();
            base.Tables.Add(this.reviewsTable);
            this.reviewerTable = new CommentsDataTable();
            base.Tables.Add(this.reviewerTable);
            this.reviewCommentTable = new DatabaseParametersDataTable();
            base.Tables.Add(this.reviewCommentTable);
            this.reviewStatusTable = new FileItemsDataTable();
            base.Tables.Add(this.reviewStatusTable);
            this.fileTable = new RecordDataTable();
            base.Tables.Add(this.fileTable);
            this.projectTable = new ReviewTable2();
            base.Tables.Add(this.projectTable);
            this.userTable = new NotifyQueueLogEntriesDataTable();
            base.Tables.Add(this.userTable);
            this.roleTable = new RecordTable();
            base.Tables.Add(this.roleTable);
            this.sessionTable = new ProjectUsersDataTable();
            base.Tables.Add(this.sessionTable);
            this.changeTable = new RepliesDataTable();
            base.Tables.Add(this.changeTable);
            this.reviewRuleTable = new RepositoriesDataTable();
            base.Tables.Add(this.reviewRuleTable);
            this.scheduleTable = new ReviewAssigneesTable();
            base.Tables.Add(this.scheduleTable);
            this.noteTable = new ReviewDataTable();
            base.Tables.Add(this.noteTable);
            this.labelTable = new ReviewersDataTable();
            base.Tables.Add(this.labelTable);
            this.attachmentTable = new ReviewTable();
            base.Tables.Add(this.attachmentTable);
            this.historyTable = new ReviewDataTable2();
            base.Tables.Add(this.historyTable);
            this.tagTable = new UsersDataTable();
            base.Tables.Add(this.tagTable);
            this.settingTable = new WatchersDataTable();
            base.Tables.Add(this.settingTable);
            this.ReviewsReviewerRelation = new global::System.Data.DataRelation("ReviewAssistantKey2", new global::System.Data.DataColumn[] {
                            this.reviewerTable.CommentIdColumn()}, new global::System.Data.DataColumn[] {
                            this.reviewsTable.IdColumn()}, false);
            this.GetRelations().Add(this.ReviewsReviewerRelation);
            this.ReviewCommentsReviewRelation = new global::System.Data.DataRelation("ReviewAssistantKey3", new global::System.Data.DataColumn[] {
                            this.roleTable.IdColumn()}, new global::System.Data.DataColumn[] {
                            this.reviewerTable.UpdatedAtColumn()}, false);
            this.GetRelations().Add(this.ReviewCommentsReviewRelation);
            this.ReviewStatusReviewRelation = new global::System.Data.DataRelation("ReviewAssistantKey5", new global::System.Data.DataColumn[] {
                            this.reviewRuleTable.IdColumn()}, new global::System.Data.DataColumn[] {
                            this.reviewerTable.ResolvedColumn()}, false);
            this.GetRelations().Add(this.ReviewStatusReviewRelation);
            this.FileReviewRelation = new global::System.Data.DataRelation("ReviewAssistant1", new global::System.Data.DataColumn[] {
                            this.historyTable.IdColumn()}, new global::System.Data.DataColumn[] {
                            this.reviewerTable.StatusColumn()}, false);
            this.GetRelations().Add(this.FileReviewRelation);
            this.ProjectReviewRelation = new global::System.Data.DataRelation("REF1", new global::System.Data.DataColumn[] {
                            this.tagTable.IdColumn()}, new global::System.Data.DataColumn[] {
                            this.reviewerTable.LineNumberColumn()}, false);
            this.GetRelations().Add(this.ProjectReviewRelation);
            this.UserReviewRelation = new global::System.Data.DataRelation("REF2", new global::System.Data.DataColumn[] {
                            this.tagTable.IdColumn()}, new global::System.Data.DataColumn[] {
                            this.reviewerTable.ParentCommentIdColumn()}, false);
            this.GetRelations().Add(this.UserReviewRelation);
            this.RoleUserRelation = new global::System.Data.DataRelation("REF3", new global::System.Data.DataColumn[] {
                            this.noteTable.IdColumn()}, new global::System.Data.DataColumn[] {
                            this.reviewStatusTable.FirstGuidColumn()}, false);
            this.GetRelations().Add(this.RoleUserRelation);
            this.SessionUserRelation = new global::System.Data.DataRelation("REF12", new global::System.Data.DataColumn[] {
                            this.tagTable.IdColumn()}, new global::System.Data.DataColumn[] {
                            this.reviewStatusTable.SecondGuidColumn()}, false);
            this.GetRelations().Add(this.SessionUserRelation);
            this.ChangeFileRelation = new global::System.Data.DataRelation("REF13", new global::System.Data.DataColumn[] {
                            this.reviewerTable.CommentIdColumn()}, new global::System.Data.DataColumn[] {
                            this.fileTable.CommentIdColumn()}, false);
            this.GetRelations().Add(this.ChangeFileRelation);
            this.ReviewRuleProjectRelation = new global::System.Data.DataRelation("REF19", new global::System.Data.DataColumn[] {
                            this.historyTable.IdColumn()}, new global::System.Data.DataColumn[] {
                            this.fileTable.ReviewIdColumn()}, false);
            this.GetRelations().Add(this.ReviewRuleProjectRelation);
            this.ScheduleReviewRelation = new global::System.Data.DataRelation("REF21", new global::System.Data.DataColumn[] {
                            this.tagTable.IdColumn()}, new global::System.Data.DataColumn[] {
                            this.fileTable.UserIdColumn()}, false);
            this.GetRelations().Add(this.ScheduleReviewRelation);
            this.NoteReviewRelation = new global::System.Data.DataRelation("REF22", new global::System.Data.DataColumn[] {
                            this.fileTable.IdColumn()}, new global::System.Data.DataColumn[] {
                            this.projectTable.RecordIdColumn()}, false);
            this.GetRelations().Add(this.NoteReviewRelation);
            this.LabelReviewRelation = new global::System.Data.DataRelation("REF5", new global::System.Data.DataColumn[] {
                            this.tagTable.IdColumn()}, new global::System.Data.DataColumn[] {
                            this.projectTable.UserIdColumn()}, false);
            this.GetRelations().Add(this.LabelReviewRelation);
            this.AttachmentReviewRelation = new global::System.Data.DataRelation("REF6", new global::System.Data.DataColumn[] {
                            this.fileTable.IdColumn()}, new global::System.Data.DataColumn[] {
                            this.userTable.IdColumn()}, false);
            this.GetRelations().Add(this.AttachmentReviewRelation);
            this.HistoryReviewRelation = new global::System.Data.DataRelation("ReviewAssistantKey6", new global::System.Data.DataColumn[] {
                            this.tagTable.IdColumn()}, new global::System.Data.DataColumn[] {
                            this.userTable.TextColumn()}, false);
            this.GetRelations().Add(this.HistoryReviewRelation);
            this.TagProjectRelation = new global::System.Data.DataRelation("ReviewAssistantKey7", new global::System.Data.DataColumn[] {
                            this.roleTable.IdColumn()}, new global::System.Data.DataColumn[] {
                            this.sessionTable.ProjectIdColumn()}, false);
            this.GetRelations().Add(this.TagProjectRelation);
            this.SettingProjectRelation = new global::System.Data.DataRelation("ReviewAssistantKey11", new global::System.Data.DataColumn[] {
                            this.tagTable.IdColumn()}, new global::System.Data.DataColumn[] {
                            this.sessionTable.UserIdColumn()}, false);
            this.GetRelations().Add(this.SettingProjectRelation);
            this.ProjectFileRelation = new global::System.Data.DataRelation("ReviewAssistantKey12", new global::System.Data.DataColumn[] {
                            this.reviewerTable.CommentIdColumn()}, new global::System.Data.DataColumn[] {
                            this.changeTable.CommentIdColumn()}, false);
            this.GetRelations().Add(this.ProjectFileRelation);
            this.UserSessionRelation = new global::System.Data.DataRelation("REF29", new global::System.Data.DataColumn[] {
                            this.tagTable.IdColumn()}, new global::System.Data.DataColumn[] {
                            this.changeTable.UserIdColumn()}, false);
            this.GetRelations().Add(this.UserSessionRelation);
            this.RoleReviewerRelation = new global::System.Data.DataRelation("REF25", new global::System.Data.DataColumn[] {
                            this.roleTable.IdColumn()}, new global::System.Data.DataColumn[] {
                            this.reviewRuleTable.RecordIdColumn()}, false);
            this.GetRelations().Add(this.RoleReviewerRelation);
            this.ChangeHistoryRelation = new global::System.Data.DataRelation("REF26", new global::System.Data.DataColumn[] {
                            this.historyTable.IdColumn()}, new global::System.Data.DataColumn[] {
                            this.scheduleTable.ReviewIdColumn()}, false);
            this.GetRelations().Add(this.ChangeHistoryRelation);
            this.NoteChangeRelation = new global::System.Data.DataRelation("REF39", new global::System.Data.DataColumn[] {
                            this.tagTable.IdColumn()}, new global::System.Data.DataColumn[] {
                            this.scheduleTable.UserIdColumn()}, false);
            this.GetRelations().Add(this.NoteChangeRelation);
            this.LabelNoteRelation = new global::System.Data.DataRelation("REF42", new global::System.Data.DataColumn[] {
                            this.attachmentTable.IdColumn()}, new global::System.Data.DataColumn[] {
                            this.noteTable.RepositoryIdColumn()}, false);
            this.GetRelations().Add(this.LabelNoteRelation);
            this.AttachmentNoteRelation = new global::System.Data.DataRelation("REF43", new global::System.Data.DataColumn[] {
                            this.historyTable.IdColumn()}, new global::System.Data.DataColumn[] {
                            this.labelTable.ReviewIdColumn()}, false);
            this.GetRelations().Add(this.AttachmentNoteRelation);
            this.TagLabelRelation = new global::System.Data.DataRelation("REF57", new global::System.Data.DataColumn[] {
                            this.tagTable.IdColumn()}, new global::System.Data.DataColumn[] {
                            this.labelTable.UserIdColumn()}, false);
            this.GetRelations().Add(this.TagLabelRelation);
            this.ScheduleChangeRelation = new global::System.Data.DataRelation("REF58", new global::System.Data.DataColumn[] {
                            this.reviewRuleTable.IdColumn()}, new global::System.Data.DataColumn[] {
                            this.attachmentTable.RepositoryIdColumn()}, false);
            this.GetRelations().Add(this.ScheduleChangeRelation);
            this.SettingUserRelation = new global::System.Data.DataRelation("REF61", new global::System.Data.DataColumn[] {
                            this.historyTable.IdColumn()}, new global::System.Data.DataColumn[] {
                            this.attachmentTable.ReviewIdColumn()}, false);
            this.GetRelations().Add(this.SettingUserRelation);
            this.FileChangeRelation = new global::System.Data.DataRelation("REF62", new global::System.Data.DataColumn[] {
                            this.roleTable.IdColumn()}, new global::System.Data.DataColumn[] {
                            this.historyTable.AuthorIdColumn()}, false);
            this.GetRelations().Add(this.FileChangeRelation);
            this.HistoryUserRelation = new global::System.Data.DataRelation("REF63", new global::System.Data.DataColumn[] {
                            this.tagTable.IdColumn()}, new global::System.Data.DataColumn[] {
                            this.historyTable.EditionIdColumn()}, false);
            this.GetRelations().Add(this.HistoryUserRelation);
            this.RuleProjectRelation = new global::System.Data.DataRelation("ReviewAssistantKey4", new global::System.Data.DataColumn[] {
                            this.tagTable.IdColumn()}, new global::System.Data.DataColumn[] {
                            this.historyTable.RepositoryIdColumn()}, false);
            this.GetRelations().Add(this.RuleProjectRelation);
            this.ReviewRuleRelation = new global::System.Data.DataRelation("ReviewAssistantKey8", new global::System.Data.DataColumn[] {
                            this.historyTable.IdColumn()}, new global::System.Data.DataColumn[] {
                            this.settingTable.OwnerColumn()}, false);
            this.GetRelations().Add(this.ReviewRuleRelation);
            this.ReviewStatusRuleRelation = new global::System.Data.DataRelation("ReviewAssistantKey9", new global::System.Data.DataColumn[] {
                            this.tagTable.IdColumn()}, new global::System.Data.DataColumn[] {
                            this.settingTable.AddedColumn()}, false);
            this.GetRelations().Add(this.ReviewStatusRuleRelation);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        private bool ShouldSerializeRelation01() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        private bool ShouldSerializeRelation02() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        private bool ShouldSerializeRelation03() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        private bool ShouldSerializeRelation04() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        private bool ShouldSerializeRelation05() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        private bool ShouldSerializeRelation06() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        private bool ShouldSerializeRelation07() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        private bool ShouldSerializeRelation08() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        private bool ShouldSerializeRelation09() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        private bool ShouldSerializeRelation10() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        private bool ShouldSerializeRelation11() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        private bool ShouldSerializeRelation12() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        private bool ShouldSerializeRelation13() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        private bool ShouldSerializeRelation14() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        private bool ShouldSerializeRelation15() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        private bool ShouldSerializeRelation16() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        private bool ShouldSerializeRelation17() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        private bool ShouldSerializeRelation18() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        private void OnTablesCollectionChanged(object sender, global::System.ComponentModel.CollectionChangeEventArgs e) {
            if ((e.Action == global::System.ComponentModel.CollectionChangeAction.Remove)) {
                this.BindTables();
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        public static global::System.Xml.Schema.XmlSchemaComplexType GetTypedDataSetSchema(global::System.Xml.Schema.XmlSchemaSet xs) {
            ReviewAssistantDataSet ds = new ReviewAssistantDataSet();
            global::System.Xml.Schema.XmlSchemaComplexType type = new global::System.Xml.Schema.XmlSchemaComplexType();
            global::System.Xml.Schema.XmlSchemaSequence sequence = new global::System.Xml.Schema.XmlSchemaSequence();
            global::System.Xml.Schema.XmlSchemaAny any = new global::System.Xml.Schema.XmlSchemaAny();
            any.Namespace = ds.Namespace;
            sequence.Items.Add(any);
            type.Particle = sequence;
            global::System.Xml.Schema.XmlSchema dsSchema = ds.GetSchemaSerializable();
            if (xs.Contains(dsSchema.TargetNamespace)) {
                global::System.IO.MemoryStream s1 = new global::System.IO.MemoryStream();
                global::System.IO.MemoryStream s2 = new global::System.IO.MemoryStream();
                try {
                    global::System.Xml.Schema.XmlSchema schema = null;
                    dsSchema.Write(s1);
                    for (global::System.Collections.IEnumerator schemas = xs.Schemas(dsSchema.TargetNamespace).GetEnumerator(); schemas.MoveNext(); ) {
                        schema = ((global::System.Xml.Schema.XmlSchema)(schemas.Current));
                        s2.SetLength(0);
                        schema.Write(s2);
                        if ((s1.Length == s2.Length)) {
                            s1.Position = 0;
                            s2.Position = 0;
                            for (; ((s1.Position != s1.Length) 
                                        && (s1.ReadByte() == s2.ReadByte())); ) {
                                ;
                            }
                            if ((s1.Position == s1.Length)) {
                                return type;
                            }
                        }
                    }
                }
                finally {
                    if ((s1 != null)) {
                        s1.Close();
                    }
                    if ((s2 != null)) {
                        s2.Close();
                    }
                }
            }
            xs.Add(dsSchema);
            return type;
        }
        
        /// <summary>
        ///Row event argument class
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        public sealed class CommentPositionsRowChangeEvent : global::System.EventArgs {
            
            private CommentPositionsRow commentPositionsRow;
            
            private global::System.Data.DataRowAction action;
            
            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public CommentPositionsRowChangeEvent(CommentPositionsRow row, global::System.Data.DataRowAction action) {
                this.commentPositionsRow = row;
                this.action = action;
            }
            
            public CommentPositionsRow Row() {
                return this.commentPositionsRow;
            }
            
            public global::System.Data.DataRowAction Action() {
                return this.action;
            }
        }
        
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [global::System.Serializable()]
        [global::System.Reflection.DefaultMember("Item")]
        [global::System.Xml.Serialization.XmlSchemaProviderAttribute("GetTypedTableSchema")]
        public sealed partial class DatabaseParametersDataTable : global::System.Data.TypedTableBase<DatabaseParametersRow> {
            private global::System.Data.DataColumn nameColumn;
            private global::System.Data.DataColumn valueColumn;
            private DatabaseParametersRowChangeEventHandler rowChangingHandler;
            private DatabaseParametersRowChangeEventHandler rowChangedHandler;
            private DatabaseParametersRowChangeEventHandler rowDeletingHandler;
            private DatabaseParametersRowChangeEventHandler rowDeletedHandler;
            
            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public DatabaseParametersDataTable() {
                this.TableName = "DatabaseParameters";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            internal DatabaseParametersDataTable(global::System.Data.DataTable table) {
                this.TableName = table.TableName;
                if ((table.CaseSensitive != table.DataSet.CaseSensitive)) {
                    this.CaseSensitive = table.CaseSensitive;
                }
                if ((table.Locale.ToString() != table.DataSet.Locale.ToString())) {
                    this.Locale = table.Locale;
                }
                if ((table.Namespace != table.DataSet.Namespace)) {
                    this.Namespace = table.Namespace;
                }
                this.Prefix = table.Prefix;
                this.MinimumCapacity = table.MinimumCapacity;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            protected DatabaseParametersDataTable(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : 
                    base(info, context) {
                this.InitVars();
            }
            
            public global::System.Data.DataColumn GetParameterNameColumn() {
                return this.nameColumn;
            }
            
            public global::System.Data.DataColumn GetParameterValueColumn() {
                return this.valueColumn;
            }
            
            public int GetRowCount() {
                return this.Rows.Count;
            }
            
            public DatabaseParametersRow GetRow(int index) {
                return ((DatabaseParametersRow)(this.Rows[index]));
            }
            
            public void AddRowChangedHandler(DatabaseParametersRowChangeEventHandler handler) {
                DatabaseParametersRowChangeEventHandler current = this.rowChangingHandler;
                DatabaseParametersRowChangeEventHandler expected;
                do {
                    expected = current;
                    DatabaseParametersRowChangeEventHandler updated = ((DatabaseParametersRowChangeEventHandler)(global::System.Delegate.Combine(expected, handler)));
                    current = global::System.Threading.Interlocked.CompareExchange(ref this.rowChangingHandler, updated, expected);
                } while (!object.ReferenceEquals(current, expected));
            }
            
            public void RemoveRowChangedHandler(DatabaseParametersRowChangeEventHandler handler) {
                DatabaseParametersRowChangeEventHandler current = this.rowChangingHandler;
                DatabaseParametersRowChangeEventHandler expected;
                do {
                    expected = current;
                    DatabaseParametersRowChangeEventHandler updated = ((DatabaseParametersRowChangeEventHandler)(global::System.Delegate.Remove(expected, handler)));
                    current = global::System.Threading.Interlocked.CompareExchange(ref this.rowChangingHandler, updated, expected);
                } while (!object.ReferenceEquals(current, expected));
            }
            
            public void AddRowChangingHandler(DatabaseParametersRowChangeEventHandler handler) {
                DatabaseParametersRowChangeEventHandler current = this.rowChangedHandler;
                DatabaseParametersRowChangeEventHandler expected;
                do {
                    expected = current;
                    DatabaseParametersRowChangeEventHandler updated = ((DatabaseParametersRowChangeEventHandler)(global::System.Delegate.Combine(expected, handler)));
                    current = global::System.Threading.Interlocked.CompareExchange(ref this.rowChangedHandler, updated, expected);
                } while (!object.ReferenceEquals(current, expected));
            }
            
            public void RemoveRowChangingHandler(DatabaseParametersRowChangeEventHandler handler) {
                DatabaseParametersRowChangeEventHandler current = this.rowChangedHandler;
                DatabaseParametersRowChangeEventHandler expected;
                do {
                    expected = current;
                    DatabaseParametersRowChangeEventHandler updated = ((DatabaseParametersRowChangeEventHandler)(global::System.Delegate.Remove(expected, handler)));
                    current = global::System.Threading.Interlocked.CompareExchange(ref this.rowChangedHandler, updated, expected);
                } while (!object.ReferenceEquals(current, expected));
            }
            
            public void AddRowDeletedHandler(DatabaseParametersRowChangeEventHandler handler) {
                DatabaseParametersRowChangeEventHandler current = this.rowDeletingHandler;
                DatabaseParametersRowChangeEventHandler expected;
                do {
                    expected = current;
                    DatabaseParametersRowChangeEventHandler updated = ((DatabaseParametersRowChangeEventHandler)(global::System.Delegate.Combine(expected, handler)));
                    current = global::System.Threading.Interlocked.CompareExchange(ref this.rowDeletingHandler, updated, expected);
                } while (!object.ReferenceEquals(current, expected));
            }
            
            public void RemoveRowDeletedHandler(DatabaseParametersRowChangeEventHandler handler) {
                DatabaseParametersRowChangeEventHandler current = this.rowDeletingHandler;
                DatabaseParametersRowChangeEventHandler expected;
                do {
                    expected = current;
                    DatabaseParametersRowChangeEventHandler updated = ((DatabaseParametersRowChangeEventHandler)(global::System.Delegate.Remove(expected, handler)));
                    current = global::System.Threading.Interlocked.CompareExchange(ref this.rowDeletingHandler, updated, expected);
                } while (!object.ReferenceEquals(current, expected));
            }
            
            public void AddRowDeletingHandler(DatabaseParametersRowChangeEventHandler handler) {
                DatabaseParametersRowChangeEventHandler current = this.rowDeletedHandler;
                DatabaseParametersRowChangeEventHandler expected;
                do {
                    expected = current;
                    DatabaseParametersRowChangeEventHandler updated = ((DatabaseParametersRowChangeEventHandler)(global::System.Delegate.Combine(expected, handler)));
                    current = global::System.Threading.Interlocked.CompareExchange(ref this.rowDeletedHandler, updated, expected);
                } while (!object.ReferenceEquals(current, expected));
            }
            
            public void RemoveRowDeletingHandler(DatabaseParametersRowChangeEventHandler handler) {
                DatabaseParametersRowChangeEventHandler current = this.rowDeletedHandler;
                DatabaseParametersRowChangeEventHandler expected;
                do {
                    expected = current;
                    DatabaseParametersRowChangeEventHandler updated = ((DatabaseParametersRowChangeEventHandler)(global::System.Delegate.Remove(expected, handler)));
                    current = global::System.Threading.Interlocked.CompareExchange(ref this.rowDeletedHandler, updated, expected);
                } while (!object.ReferenceEquals(current, expected));
            }
        }
    }
}

#pragma warning restore 1591
