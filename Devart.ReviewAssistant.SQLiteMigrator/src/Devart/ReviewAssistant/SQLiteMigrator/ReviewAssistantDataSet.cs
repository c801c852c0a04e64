/*
 * Holds eighteen typed tables and thirty-two named relations in one in-memory set, and keeps a
 * field for each so callers reach them through the Get...Table accessors instead of looking them
 * up by name. The deserializing constructor, ReadXmlSerializable and Clone rebuild the base Tables
 * and Relations collections and then, on most of their paths, refresh those fields through
 * BindTables or BindTablesAndInitialize. When the schema travels with the data, each known table
 * is first wrapped in its typed class, and Merge then adds whatever else the source holds. The
 * accessors return whatever the last binding stored, so code that adds or swaps tables directly
 * must bind again.
 */
#pragma warning disable 1591

namespace Devart.ReviewAssistant.SQLiteMigrator {
    
    
    /// <summary>
    ///Represents a strongly typed in-memory cache of data.
    ///</summary>
    [global::System.Serializable()]
    [global::System.ComponentModel.ToolboxItem(true)]
    [global::System.Xml.Serialization.XmlSchemaProviderAttribute("GetTypedDataSetSchema")]
    [global::System.Xml.Serialization.XmlRootAttribute("ReviewAssistantDataSet")]
    [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.DataSet")]
    public sealed partial class ReviewAssistantDataSet : global::System.Data.DataSet {
        
        /// <summary>
        /// Cached reference to the table registered under this name in base.Tables; it stays null
        /// until BindTablesAndInitialize finds that table, and it is set back to null if a later
        /// binding does not find it. The other seventeen table fields below follow the same rule,
        /// each paired with one lookup name and one typed class.
        /// </summary>
        private CommentPositionsDataTable reviewsTable;
        
        private CommentsDataTable reviewerTable;
        
        private DatabaseParametersDataTable reviewCommentTable;
        
        private FileItemsDataTable reviewStatusTable;
        
        private RecordDataTable fileTable;
        
        private ReviewTable2 projectTable;
        
        private NotifyQueueLogEntriesDataTable userTable;
        
        private RecordTable roleTable;
        
        private ProjectUsersDataTable sessionTable;
        
        private RepliesDataTable changeTable;
        
        private RepositoriesDataTable reviewRuleTable;
        
        private ReviewAssigneesTable scheduleTable;
        
        private ReviewDataTable noteTable;
        
        private ReviewersDataTable labelTable;
        
        private ReviewTable attachmentTable;
        
        private ReviewDataTable2 historyTable;
        
        private UsersDataTable tagTable;
        
        private WatchersDataTable settingTable;
        
        /// <summary>
        /// Cached reference to a relation looked up by name in base.Relations; like the thirty-one
        /// relation fields after it, it is null whenever that name is absent, because the string
        /// indexer of DataRelationCollection returns null rather than throwing.
        /// </summary>
        private global::System.Data.DataRelation ReviewsReviewerRelation;
        
        private global::System.Data.DataRelation ReviewCommentsReviewRelation;
        
        private global::System.Data.DataRelation ReviewStatusReviewRelation;
        
        private global::System.Data.DataRelation FileReviewRelation;
        
        private global::System.Data.DataRelation ProjectReviewRelation;
        
        private global::System.Data.DataRelation UserReviewRelation;
        
        private global::System.Data.DataRelation RoleUserRelation;
        
        private global::System.Data.DataRelation SessionUserRelation;
        
        private global::System.Data.DataRelation ChangeFileRelation;
        
        private global::System.Data.DataRelation ReviewRuleProjectRelation;
        
        private global::System.Data.DataRelation ScheduleReviewRelation;
        
        private global::System.Data.DataRelation NoteReviewRelation;
        
        private global::System.Data.DataRelation LabelReviewRelation;
        
        private global::System.Data.DataRelation AttachmentReviewRelation;
        
        private global::System.Data.DataRelation HistoryReviewRelation;
        
        private global::System.Data.DataRelation TagProjectRelation;
        
        private global::System.Data.DataRelation SettingProjectRelation;
        
        private global::System.Data.DataRelation ProjectFileRelation;
        
        private global::System.Data.DataRelation UserSessionRelation;
        
        private global::System.Data.DataRelation RoleReviewerRelation;
        
        private global::System.Data.DataRelation ChangeHistoryRelation;
        
        private global::System.Data.DataRelation NoteChangeRelation;
        
        private global::System.Data.DataRelation LabelNoteRelation;
        
        private global::System.Data.DataRelation AttachmentNoteRelation;
        
        private global::System.Data.DataRelation TagLabelRelation;
        
        private global::System.Data.DataRelation ScheduleChangeRelation;
        
        private global::System.Data.DataRelation SettingUserRelation;
        
        private global::System.Data.DataRelation FileChangeRelation;
        
        private global::System.Data.DataRelation HistoryUserRelation;
        
        private global::System.Data.DataRelation RuleProjectRelation;
        
        private global::System.Data.DataRelation ReviewRuleRelation;
        
        private global::System.Data.DataRelation ReviewStatusRuleRelation;
        
        /// <summary>
        /// Starts as IncludeSchema, so unless a caller changes it, serialization writes the schema
        /// next to the data and the deserializing paths below take the wrap-and-merge branch.
        /// </summary>
        private global::System.Data.SchemaSerializationMode schemaSerializationMode = global::System.Data.SchemaSerializationMode.IncludeSchema;
        
        /// <summary>
        /// Builds an empty set with the full schema. InitializeClass runs between BeginInit and
        /// EndInit so the schema is set up in one initialization pass.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        public ReviewAssistantDataSet() {
            this.BeginInit();
            this.InitializeClass();
            // One handler instance is shared by both collections, so later table and relation
            // changes reach the same callback. It is attached only after InitializeClass, so the
            // schema built during construction does not raise it.
            System.ComponentModel.CollectionChangeEventHandler schemaChangedHandler1 = new System.ComponentModel.CollectionChangeEventHandler(this.OnTablesCollectionChanged);
            base.Tables.CollectionChanged += schemaChangedHandler1;
            base.Relations.CollectionChanged += schemaChangedHandler1;
            this.EndInit();
        }
        
        /// <summary>
        /// Restores an instance from serialization data. Passing false to the base constructor
        /// leaves the schema to this constructor, which picks one of three routes: binary format,
        /// XML with schema included, or XML without it.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        protected ReviewAssistantDataSet(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : 
                base(info, context, false) {
            // In binary format the base constructor has already restored the tables and relations,
            // so only the cached fields need to be bound; false skips the per-table column
            // initializers, and the handler is attached before returning early.
            if ((this.IsBinarySerialized(info, context) == true)) {
                this.BindTablesAndInitialize(false);
                System.ComponentModel.CollectionChangeEventHandler schemaChangedHandler1 = new System.ComponentModel.CollectionChangeEventHandler(this.OnTablesCollectionChanged);
                this.GetTables().CollectionChanged += schemaChangedHandler1;
                this.GetRelations().CollectionChanged += schemaChangedHandler1;
                return;
            }
            // Reads the serialized schema as an XML string stored under a fixed key; both
            // remaining branches parse it, so a missing or malformed entry fails here before any
            // data is read.
            string strSchema = ((string)(info.GetValue(ColumnNames.GetString(-1121688333), typeof(string))));
            // With IncludeSchema the schema is read into a separate plain DataSet first, so each
            // known table can be wrapped in its typed class before anything is added to this
            // instance.
            if ((this.DetermineSchemaSerializationMode(info, context) == global::System.Data.SchemaSerializationMode.IncludeSchema)) {
                global::System.Data.DataSet ds = new global::System.Data.DataSet();
                ds.ReadXmlSchema(new global::System.Xml.XmlTextReader(new global::System.IO.StringReader(strSchema)));
                // Each table is checked for null because the serialized schema may omit it; an
                // omitted table is simply not added, and its cached field stays null after
                // binding. The typed constructor receives the plain table, so the typed class is
                // used for that name from here on.
                if ((ds.Tables[ColumnNames.GetString(-1121682064)] != null)) {
                    base.Tables.Add(new CommentPositionsDataTable(ds.Tables[ColumnNames.GetString(-1121682064)]));
                }
                if ((ds.Tables[ColumnNames.GetString(-1121682030)] != null)) {
                    base.Tables.Add(new CommentsDataTable(ds.Tables[ColumnNames.GetString(-1121682030)]));
                }
                if ((ds.Tables[ColumnNames.GetString(-1121682327)] != null)) {
                    base.Tables.Add(new DatabaseParametersDataTable(ds.Tables[ColumnNames.GetString(-1121682327)]));
                }
                if ((ds.Tables[ColumnNames.GetString(-1121681797)] != null)) {
                    base.Tables.Add(new FileItemsDataTable(ds.Tables[ColumnNames.GetString(-1121681797)]));
                }
                if ((ds.Tables[ColumnNames.GetString(-1121682254)] != null)) {
                    base.Tables.Add(new RecordDataTable(ds.Tables[ColumnNames.GetString(-1121682254)]));
                }
                if ((ds.Tables[ColumnNames.GetString(-1121682353)] != null)) {
                    base.Tables.Add(new ReviewTable2(ds.Tables[ColumnNames.GetString(-1121682353)]));
                }
                if ((ds.Tables[ColumnNames.GetString(-1121682269)] != null)) {
                    base.Tables.Add(new NotifyQueueLogEntriesDataTable(ds.Tables[ColumnNames.GetString(-1121682269)]));
                }
                if ((ds.Tables[ColumnNames.GetString(-1121683020)] != null)) {
                    base.Tables.Add(new RecordTable(ds.Tables[ColumnNames.GetString(-1121683020)]));
                }
                if ((ds.Tables[ColumnNames.GetString(-1121683327)] != null)) {
                    base.Tables.Add(new ProjectUsersDataTable(ds.Tables[ColumnNames.GetString(-1121683327)]));
                }
                if ((ds.Tables[ColumnNames.GetString(-1121682222)] != null)) {
                    base.Tables.Add(new RepliesDataTable(ds.Tables[ColumnNames.GetString(-1121682222)]));
                }
                if ((ds.Tables[ColumnNames.GetString(-1121683165)] != null)) {
                    base.Tables.Add(new RepositoriesDataTable(ds.Tables[ColumnNames.GetString(-1121683165)]));
                }
                if ((ds.Tables[ColumnNames.GetString(-1121683393)] != null)) {
                    base.Tables.Add(new ReviewAssigneesTable(ds.Tables[ColumnNames.GetString(-1121683393)]));
                }
                if ((ds.Tables[ColumnNames.GetString(-1121681672)] != null)) {
                    base.Tables.Add(new ReviewDataTable(ds.Tables[ColumnNames.GetString(-1121681672)]));
                }
                if ((ds.Tables[ColumnNames.GetString(-1121681422)] != null)) {
                    base.Tables.Add(new ReviewersDataTable(ds.Tables[ColumnNames.GetString(-1121681422)]));
                }
                if ((ds.Tables[ColumnNames.GetString(-1121681594)] != null)) {
                    base.Tables.Add(new ReviewTable(ds.Tables[ColumnNames.GetString(-1121681594)]));
                }
                if ((ds.Tables[ColumnNames.GetString(-1121683455)] != null)) {
                    base.Tables.Add(new ReviewDataTable2(ds.Tables[ColumnNames.GetString(-1121683455)]));
                }
                if ((ds.Tables[ColumnNames.GetString(-1121682929)] != null)) {
                    base.Tables.Add(new UsersDataTable(ds.Tables[ColumnNames.GetString(-1121682929)]));
                }
                if ((ds.Tables[ColumnNames.GetString(-1121681438)] != null)) {
                    base.Tables.Add(new WatchersDataTable(ds.Tables[ColumnNames.GetString(-1121681438)]));
                }
                // Copies the dataset-level settings from the parsed schema so this instance
                // matches what was serialized, including its name and namespace, which XML reading
                // and writing rely on.
                this.DataSetName = ds.DataSetName;
                this.Prefix = ds.Prefix;
                this.Namespace = ds.Namespace;
                this.Locale = ds.Locale;
                this.CaseSensitive = ds.CaseSensitive;
                // EnforceConstraints is copied before Merge, so the merge below runs with whatever
                // constraint setting the source had.
                this.EnforceConstraints = ds.EnforceConstraints;
                // Merge with MissingSchemaAction.Add matches the typed tables already added by
                // name and brings in any table, column or relation they lack, such as the
                // relations; tables the list above does not cover arrive as plain DataTables.
                this.Merge(ds, false, System.Data.MissingSchemaAction.Add);
                // Rebinds after the merge, because the cached fields and relation fields can only
                // point at tables and relations once they are in the collections.
                this.BindTables();
            }
            else {
                // Without IncludeSchema the schema string is applied directly to this instance, so
                // tables come from the schema as is.
                this.ReadXmlSchema(new global::System.Xml.XmlTextReader(new global::System.IO.StringReader(strSchema)));
            }
            // Loads the row data from the serialization info into the tables set up above; this
            // must follow the schema step, since rows need their tables and columns to exist.
            this.GetSerializationData(info, context);
            // The handler is attached last in the non-binary routes, so the tables and relations
            // added while rebuilding do not raise it.
            System.ComponentModel.CollectionChangeEventHandler schemaChangedHandler = new System.ComponentModel.CollectionChangeEventHandler(this.OnTablesCollectionChanged);
            base.Tables.CollectionChanged += schemaChangedHandler;
            this.GetRelations().CollectionChanged += schemaChangedHandler;
        }
        
        /// <summary>
        /// Returns the cached CommentPositionsDataTable rather than looking it up; the result is
        /// null if binding has not run or found no table under its name. Each Get...Table accessor
        /// below works the same way for its own field.
        /// </summary>
        public CommentPositionsDataTable GetReviewsTable() {
            return this.reviewsTable;
        }
        
        public CommentsDataTable GetReviewerTable() {
            return this.reviewerTable;
        }
        
        public DatabaseParametersDataTable GetReviewCommentTable() {
            return this.reviewCommentTable;
        }
        
        public FileItemsDataTable GetReviewStatusTable() {
            return this.reviewStatusTable;
        }
        
        public RecordDataTable GetFileTable() {
            return this.fileTable;
        }
        
        public ReviewTable2 GetProjectTable() {
            return this.projectTable;
        }
        
        public NotifyQueueLogEntriesDataTable GetUserTable() {
            return this.userTable;
        }
        
        public RecordTable GetRoleTable() {
            return this.roleTable;
        }
        
        public ProjectUsersDataTable GetSessionTable() {
            return this.sessionTable;
        }
        
        public RepliesDataTable GetChangeTable() {
            return this.changeTable;
        }
        
        public RepositoriesDataTable GetReviewRuleTable() {
            return this.reviewRuleTable;
        }
        
        public ReviewAssigneesTable GetScheduleTable() {
            return this.scheduleTable;
        }
        
        public ReviewDataTable GetNoteTable() {
            return this.noteTable;
        }
        
        public ReviewersDataTable GetLabelTable() {
            return this.labelTable;
        }
        
        public ReviewTable GetAttachmentTable() {
            return this.attachmentTable;
        }
        
        public ReviewDataTable2 GetHistoryTable() {
            return this.historyTable;
        }
        
        public UsersDataTable GetTagTable() {
            return this.tagTable;
        }
        
        public WatchersDataTable GetSettingTable() {
            return this.settingTable;
        }
        
        /// <summary>
        /// Overrides the base property to keep the value in the field declared above, which Clone
        /// copies onto the new instance.
        /// </summary>
        [global::System.ComponentModel.Browsable(true)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Visible)]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        public override global::System.Data.SchemaSerializationMode SchemaSerializationMode {
            get {
                return this.schemaSerializationMode;
            }
            set {
                this.schemaSerializationMode = value;
            }
        }
        
        /// <summary>
        /// Exposes the base Tables collection so code outside the class, such as the binary branch
        /// of the deserializing constructor, can subscribe to or inspect it directly.
        /// </summary>
        public global::System.Data.DataTableCollection GetTables() {
            return base.Tables;
        }
        
        /// <summary>
        /// Exposes the base Relations collection; BindTablesAndInitialize resolves every relation
        /// field through it by name.
        /// </summary>
        public global::System.Data.DataRelationCollection GetRelations() {
            return base.Relations;
        }
        
        /// <summary>
        /// Rebuilds the schema inside BeginInit and EndInit when the base class asks a derived set
        /// to initialize itself. Unlike the public constructor it attaches no collection-changed
        /// handler.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        protected override void InitializeDerivedDataSet() {
            this.BeginInit();
            this.InitializeClass();
            this.EndInit();
        }
        
        /// <summary>
        /// Copies the schema without the data into a new instance of this class. The cast holds
        /// because the base Clone creates the copy from the instance's own type.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        public override global::System.Data.DataSet Clone() {
            ReviewAssistantDataSet cln = ((ReviewAssistantDataSet)(base.Clone()));
            // Rebinds on the clone so its cached fields point at the tables and relations in its
            // own collections, not at this instance's.
            cln.BindTables();
            // The serialization mode lives in a field of this class, so it is copied explicitly to
            // make the clone serialize the same way.
            cln.SchemaSerializationMode = this.SchemaSerializationMode;
            return cln;
        }
        
        /// <summary>
        /// Returning false tells designer serialization not to write out the Tables collection as a
        /// property.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        protected override bool ShouldSerializeTables() {
            return false;
        }
        
        /// <summary>
        /// Returning false likewise keeps designer serialization from writing out the Relations
        /// collection.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        protected override bool ShouldSerializeRelations() {
            return false;
        }
        
        /// <summary>
        /// Reads this set back from XML when it is deserialized through the XML serializer. The
        /// path follows the same split as the deserializing constructor, but here data and schema
        /// come from the one reader.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        protected override void ReadXmlSerializable(global::System.Xml.XmlReader reader) {
            // The mode is decided by inspecting the reader before anything is consumed from it,
            // since ds.ReadXml below reads the schema and data in one pass.
            if ((this.DetermineSchemaSerializationMode(reader) == global::System.Data.SchemaSerializationMode.IncludeSchema)) {
                // Reset clears the existing tables and relations so the wrapped tables added below
                // do not clash with tables of the same name.
                this.Reset();
                global::System.Data.DataSet ds = new global::System.Data.DataSet();
                ds.ReadXml(reader);
                // As in the deserializing constructor, each table found in the parsed XML is
                // wrapped in its typed class, and an absent one is skipped and leaves its field
                // null.
                if ((ds.Tables[ColumnNames.GetString(-1121682064)] != null)) {
                    base.Tables.Add(new CommentPositionsDataTable(ds.Tables[ColumnNames.GetString(-1121682064)]));
                }
                if ((ds.Tables[ColumnNames.GetString(-1121682030)] != null)) {
                    base.Tables.Add(new CommentsDataTable(ds.Tables[ColumnNames.GetString(-1121682030)]));
                }
                if ((ds.Tables[ColumnNames.GetString(-1121682327)] != null)) {
                    base.Tables.Add(new DatabaseParametersDataTable(ds.Tables[ColumnNames.GetString(-1121682327)]));
                }
                if ((ds.Tables[ColumnNames.GetString(-1121681797)] != null)) {
                    base.Tables.Add(new FileItemsDataTable(ds.Tables[ColumnNames.GetString(-1121681797)]));
                }
                if ((ds.Tables[ColumnNames.GetString(-1121682254)] != null)) {
                    base.Tables.Add(new RecordDataTable(ds.Tables[ColumnNames.GetString(-1121682254)]));
                }
                if ((ds.Tables[ColumnNames.GetString(-1121682353)] != null)) {
                    base.Tables.Add(new ReviewTable2(ds.Tables[ColumnNames.GetString(-1121682353)]));
                }
                if ((ds.Tables[ColumnNames.GetString(-1121682269)] != null)) {
                    base.Tables.Add(new NotifyQueueLogEntriesDataTable(ds.Tables[ColumnNames.GetString(-1121682269)]));
                }
                if ((ds.Tables[ColumnNames.GetString(-1121683020)] != null)) {
                    base.Tables.Add(new RecordTable(ds.Tables[ColumnNames.GetString(-1121683020)]));
                }
                if ((ds.Tables[ColumnNames.GetString(-1121683327)] != null)) {
                    base.Tables.Add(new ProjectUsersDataTable(ds.Tables[ColumnNames.GetString(-1121683327)]));
                }
                if ((ds.Tables[ColumnNames.GetString(-1121682222)] != null)) {
                    base.Tables.Add(new RepliesDataTable(ds.Tables[ColumnNames.GetString(-1121682222)]));
                }
                if ((ds.Tables[ColumnNames.GetString(-1121683165)] != null)) {
                    base.Tables.Add(new RepositoriesDataTable(ds.Tables[ColumnNames.GetString(-1121683165)]));
                }
                if ((ds.Tables[ColumnNames.GetString(-1121683393)] != null)) {
                    base.Tables.Add(new ReviewAssigneesTable(ds.Tables[ColumnNames.GetString(-1121683393)]));
                }
                if ((ds.Tables[ColumnNames.GetString(-1121681672)] != null)) {
                    base.Tables.Add(new ReviewDataTable(ds.Tables[ColumnNames.GetString(-1121681672)]));
                }
                if ((ds.Tables[ColumnNames.GetString(-1121681422)] != null)) {
                    base.Tables.Add(new ReviewersDataTable(ds.Tables[ColumnNames.GetString(-1121681422)]));
                }
                if ((ds.Tables[ColumnNames.GetString(-1121681594)] != null)) {
                    base.Tables.Add(new ReviewTable(ds.Tables[ColumnNames.GetString(-1121681594)]));
                }
                if ((ds.Tables[ColumnNames.GetString(-1121683455)] != null)) {
                    base.Tables.Add(new ReviewDataTable2(ds.Tables[ColumnNames.GetString(-1121683455)]));
                }
                if ((ds.Tables[ColumnNames.GetString(-1121682929)] != null)) {
                    base.Tables.Add(new UsersDataTable(ds.Tables[ColumnNames.GetString(-1121682929)]));
                }
                if ((ds.Tables[ColumnNames.GetString(-1121681438)] != null)) {
                    base.Tables.Add(new WatchersDataTable(ds.Tables[ColumnNames.GetString(-1121681438)]));
                }
                this.DataSetName = ds.DataSetName;
                this.Prefix = ds.Prefix;
                this.Namespace = ds.Namespace;
                this.Locale = ds.Locale;
                this.CaseSensitive = ds.CaseSensitive;
                this.EnforceConstraints = ds.EnforceConstraints;
                // Merge fills the typed tables with the rows read into the plain set and adds any
                // schema they lack; the rows are merged without preserving this set's own changes.
                this.Merge(ds, false, System.Data.MissingSchemaAction.Add);
                this.BindTables();
            }
            else {
                // When the schema is excluded, the XML is read straight into the existing typed
                // tables, and BindTables then refreshes the cached fields.
                this.ReadXml(reader);
                this.BindTables();
            }
        }

        /// <summary>
        /// Produces the schema that XML serialization publishes for this set by writing it out and
        /// reading it back as an XmlSchema object.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        protected override global::System.Xml.Schema.XmlSchema GetSchemaSerializable() {
            // The schema is written through an in-memory stream; passing null as the encoding
            // makes XmlTextWriter write UTF-8 without a byte order mark.
            global::System.IO.MemoryStream stream = new global::System.IO.MemoryStream();
            this.WriteXmlSchema(new global::System.Xml.XmlTextWriter(stream, null));
            // Rewinds the stream after writing; without this, XmlSchema.Read would start at the
            // end of the stream and find nothing to parse.
            stream.Position = 0;
            return global::System.Xml.Schema.XmlSchema.Read(new global::System.Xml.XmlTextReader(stream), null);
        }
        
        /// <summary>
        /// Binds all cached fields and also runs each table's column initializer; this is the
        /// variant used after the schema has been rebuilt by merging, reading or cloning.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        internal void BindTables() {
            this.BindTablesAndInitialize(true);
        }
        
        /// <summary>
        /// Resets every table and relation field from the base collections by name. The tables are
        /// handled first, then the relations; when initTable is true each table found also runs its
        /// own column initializer, so its column references match the columns now in the table.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        internal void BindTablesAndInitialize(bool initTable) {
            // A table missing from the collection yields null and the cast passes that through; a
            // table present under this name but of a different class makes the cast throw
            // InvalidCastException.
            this.reviewsTable = ((CommentPositionsDataTable)(base.Tables[ColumnNames.GetString(-1121682064)]));
            // The initializer is skipped when initTable is false, as on the binary route, and is
            // also skipped for a null table, so an absent table never causes a
            // NullReferenceException here.
            if ((initTable == true)) {
                if ((this.reviewsTable != null)) {
                    this.reviewsTable.InitVars();
                }
            }
            this.reviewerTable = ((CommentsDataTable)(base.Tables[ColumnNames.GetString(-1121682030)]));
            if ((initTable == true)) {
                if ((this.reviewerTable != null)) {
                    this.reviewerTable.InitVars();
                }
            }
            this.reviewCommentTable = ((DatabaseParametersDataTable)(base.Tables[ColumnNames.GetString(-1121682327)]));
            if ((initTable == true)) {
                if ((this.reviewCommentTable != null)) {
                    this.reviewCommentTable.InitVars();
                }
            }
            // This table class exposes its initializer as InitializeVars rather than InitVars; the
            // call still runs only when initTable is true and the table is present.
            this.reviewStatusTable = ((FileItemsDataTable)(base.Tables[ColumnNames.GetString(-1121681797)]));
            if ((initTable == true)) {
                if ((this.reviewStatusTable != null)) {
                    this.reviewStatusTable.InitializeVars();
                }
            }
            this.fileTable = ((RecordDataTable)(base.Tables[ColumnNames.GetString(-1121682254)]));
            if ((initTable == true)) {
                if ((this.fileTable != null)) {
                    this.fileTable.InitVars();
                }
            }
            this.projectTable = ((ReviewTable2)(base.Tables[ColumnNames.GetString(-1121682353)]));
            if ((initTable == true)) {
                if ((this.projectTable != null)) {
                    this.projectTable.InitVars();
                }
            }
            this.userTable = ((NotifyQueueLogEntriesDataTable)(base.Tables[ColumnNames.GetString(-1121682269)]));
            if ((initTable == true)) {
                if ((this.userTable != null)) {
                    this.userTable.InitVars();
                }
            }
            // Here the initializer is called BindColumns, and further down HistoryTable's is
            // called InitColumns; each follows the same null and initTable checks as the other
            // tables.
            this.roleTable = ((RecordTable)(base.Tables[ColumnNames.GetString(-1121683020)]));
            if ((initTable == true)) {
                if ((this.roleTable != null)) {
                    this.roleTable.BindColumns();
                }
            }
            this.sessionTable = ((ProjectUsersDataTable)(base.Tables[ColumnNames.GetString(-1121683327)]));
            if ((initTable == true)) {
                if ((this.sessionTable != null)) {
                    this.sessionTable.InitVars();
                }
            }
            this.changeTable = ((RepliesDataTable)(base.Tables[ColumnNames.GetString(-1121682222)]));
            if ((initTable == true)) {
                if ((this.changeTable != null)) {
                    this.changeTable.InitVars();
                }
            }
            this.reviewRuleTable = ((RepositoriesDataTable)(base.Tables[ColumnNames.GetString(-1121683165)]));
            if ((initTable == true)) {
                if ((this.reviewRuleTable != null)) {
                    this.reviewRuleTable.InitializeVars();
                }
            }
            this.scheduleTable = ((ReviewAssigneesTable)(base.Tables[ColumnNames.GetString(-1121683393)]));
            if ((initTable == true)) {
                if ((this.scheduleTable != null)) {
                    this.scheduleTable.InitVars();
                }
            }
            this.noteTable = ((ReviewDataTable)(base.Tables[ColumnNames.GetString(-1121681672)]));
            if ((initTable == true)) {
                if ((this.noteTable != null)) {
                    this.noteTable.InitVars();
                }
            }
            this.labelTable = ((ReviewersDataTable)(base.Tables[ColumnNames.GetString(-1121681422)]));
            if ((initTable == true)) {
                if ((this.labelTable != null)) {
                    this.labelTable.InitVars();
                }
            }
            this.attachmentTable = ((ReviewTable)(base.Tables[ColumnNames.GetString(-1121681594)]));
            if ((initTable == true)) {
                if ((this.attachmentTable != null)) {
                    this.attachmentTable.InitVars();
                }
            }
            this.historyTable = ((ReviewDataTable2)(base.Tables[ColumnNames.GetString(-1121683455)]));
            if ((initTable == true)) {
                if ((this.historyTable != null)) {
                    this.historyTable.InitColumns();
                }
            }
            this.tagTable = ((UsersDataTable)(base.Tables[ColumnNames.GetString(-1121682929)]));
            if ((initTable == true)) {
                if ((this.tagTable != null)) {
                    this.tagTable.InitVars();
                }
            }
            this.settingTable = ((WatchersDataTable)(base.Tables[ColumnNames.GetString(-1121681438)]));
            if ((initTable == true)) {
                if ((this.settingTable != null)) {
                    this.settingTable.InitVars();
                }
            }
            // Each relation is fetched by name and may be null if it is absent, for example when
            // the schema that was read did not include it. No relation is created here, so these
            // fields only reflect relations that are already in the collection.
            this.ReviewsReviewerRelation = this.GetRelations()[ColumnNames.GetString(-1121685320)];
            this.ReviewCommentsReviewRelation = this.GetRelations()[ColumnNames.GetString(-1121683853)];
            this.ReviewStatusReviewRelation = this.GetRelations()[ColumnNames.GetString(-1121683968)];
            this.FileReviewRelation = this.GetRelations()[ColumnNames.GetString(-1121684012)];
            this.ProjectReviewRelation = this.GetRelations()[ColumnNames.GetString(-1121683985)];
            this.UserReviewRelation = this.GetRelations()[ColumnNames.GetString(-1121684038)];
            this.RoleUserRelation = this.GetRelations()[ColumnNames.GetString(-1121686654)];
            this.SessionUserRelation = this.GetRelations()[ColumnNames.GetString(-1121686708)];
            this.ChangeFileRelation = this.GetRelations()[ColumnNames.GetString(-1121684141)];
            this.ReviewRuleProjectRelation = this.GetRelations()[ColumnNames.GetString(-1121687036)];
            this.ScheduleReviewRelation = this.GetRelations()[ColumnNames.GetString(-1121687087)];
            this.NoteReviewRelation = this.GetRelations()[ColumnNames.GetString(-1121687062)];
            this.LabelReviewRelation = this.GetRelations()[ColumnNames.GetString(-1121687290)];
            this.AttachmentReviewRelation = this.GetRelations()[ColumnNames.GetString(-1121687115)];
            this.HistoryReviewRelation = this.GetRelations()[ColumnNames.GetString(-1121687315)];
            this.TagProjectRelation = this.GetRelations()[ColumnNames.GetString(-1121685752)];
            this.SettingProjectRelation = this.GetRelations()[ColumnNames.GetString(-1121685923)];
            this.ProjectFileRelation = this.GetRelations()[ColumnNames.GetString(-1121684126)];
            this.UserSessionRelation = this.GetRelations()[ColumnNames.GetString(-1121686049)];
            this.RoleReviewerRelation = this.GetRelations()[ColumnNames.GetString(-1121685799)];
            this.ChangeHistoryRelation = this.GetRelations()[ColumnNames.GetString(-1121688598)];
            this.NoteChangeRelation = this.GetRelations()[ColumnNames.GetString(-1121688644)];
            this.LabelNoteRelation = this.GetRelations()[ColumnNames.GetString(-1121689021)];
            this.AttachmentNoteRelation = this.GetRelations()[ColumnNames.GetString(-1121689054)];
            this.TagLabelRelation = this.GetRelations()[ColumnNames.GetString(-1121689090)];
            this.ScheduleChangeRelation = this.GetRelations()[ColumnNames.GetString(-1121686515)];
            this.SettingUserRelation = this.GetRelations()[ColumnNames.GetString(-1121689253)];
            this.FileChangeRelation = this.GetRelations()[ColumnNames.GetString(-1121685782)];
            this.HistoryUserRelation = this.GetRelations()[ColumnNames.GetString(-1121689427)];
            this.RuleProjectRelation = this.GetRelations()[ColumnNames.GetString(-1121689531)];
            this.ReviewRuleRelation = this.GetRelations()[ColumnNames.GetString(-1121689584)];
            this.ReviewStatusRuleRelation = this.GetRelations()[ColumnNames.GetString(-1121688268)];
        }
    }
}

#pragma warning restore 1591
