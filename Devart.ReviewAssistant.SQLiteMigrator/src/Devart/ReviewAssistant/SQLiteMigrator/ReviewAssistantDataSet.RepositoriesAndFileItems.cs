namespace Devart.ReviewAssistant.SQLiteMigrator
{
	using System;
	using System.Data;
	using System.Runtime.Serialization;
	using System.Xml.Schema;
	using System.Diagnostics;
	using System.CodeDom.Compiler;
	using System.Collections;
	using System.Threading;
	using System.Xml.Serialization;


	public sealed partial class ReviewAssistantDataSet : DataSet
	{
		public sealed partial class RepositoriesDataTable : TypedTableBase<RepositoriesRow>
		{
			[GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
			[DebuggerNonUserCodeAttribute()]
			public RepositoriesRow FindById(System.Guid id)
			{
				return ((RepositoriesRow)(this.Rows.Find(new object[] {
							id})));
			}

			[GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
			[DebuggerNonUserCodeAttribute()]
			public override DataTable Clone()
			{
				RepositoriesDataTable cln = ((RepositoriesDataTable)(base.Clone()));
				cln.InitializeVars();
				return cln;
			}

			[DebuggerNonUserCodeAttribute()]
			[GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
			protected override DataTable CreateInstance()
			{
				return new RepositoriesDataTable();
			}

			[GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
			[DebuggerNonUserCodeAttribute()]
			internal void InitializeVars()
			{
				this.idColumn = base.Columns[ColumnNames.Get(-1121685427)];
				this.numberColumn = base.Columns[ColumnNames.Get(-1121686753)];
				this.firstTextColumn = base.Columns[ColumnNames.Get(-1121686025)];
				this.secondTextColumn = base.Columns[ColumnNames.Get(-1121686046)];
				this.thirdTextColumn = base.Columns[ColumnNames.Get(-1121686136)];
				this.fourthTextColumn = base.Columns[ColumnNames.Get(-1121686090)];
				this.referenceColumn = base.Columns[ColumnNames.Get(-1121685490)];
				this.createdColumn = base.Columns[ColumnNames.Get(-1121682371)];
				this.updatedColumn = base.Columns[ColumnNames.Get(-1121682389)];
				this.countColumn = base.Columns[ColumnNames.Get(-1121685027)];
				this.flagColumn = base.Columns[ColumnNames.Get(-1121683472)];
			}

			[GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
			[DebuggerNonUserCodeAttribute()]
			private void CreateColumns()
			{
				this.idColumn = new DataColumn(ColumnNames.Get(-1121685427), typeof(System.Guid), null, MappingType.Element);
				base.Columns.Add(this.idColumn);
				this.numberColumn = new DataColumn(ColumnNames.Get(-1121686753), typeof(int), null, MappingType.Element);
				base.Columns.Add(this.numberColumn);
				this.firstTextColumn = new DataColumn(ColumnNames.Get(-1121686025), typeof(string), null, MappingType.Element);
				base.Columns.Add(this.firstTextColumn);
				this.secondTextColumn = new DataColumn(ColumnNames.Get(-1121686046), typeof(string), null, MappingType.Element);
				base.Columns.Add(this.secondTextColumn);
				this.thirdTextColumn = new DataColumn(ColumnNames.Get(-1121686136), typeof(string), null, MappingType.Element);
				base.Columns.Add(this.thirdTextColumn);
				this.fourthTextColumn = new DataColumn(ColumnNames.Get(-1121686090), typeof(string), null, MappingType.Element);
				base.Columns.Add(this.fourthTextColumn);
				this.referenceColumn = new DataColumn(ColumnNames.Get(-1121685490), typeof(System.Guid), null, MappingType.Element);
				base.Columns.Add(this.referenceColumn);
				this.createdColumn = new DataColumn(ColumnNames.Get(-1121682371), typeof(System.DateTime), null, MappingType.Element);
				base.Columns.Add(this.createdColumn);
				this.updatedColumn = new DataColumn(ColumnNames.Get(-1121682389), typeof(System.DateTime), null, MappingType.Element);
				base.Columns.Add(this.updatedColumn);
				this.countColumn = new DataColumn(ColumnNames.Get(-1121685027), typeof(int), null, MappingType.Element);
				base.Columns.Add(this.countColumn);
				this.flagColumn = new DataColumn(ColumnNames.Get(-1121683472), typeof(bool), null, MappingType.Element);
				base.Columns.Add(this.flagColumn);
				this.Constraints.Add(new UniqueConstraint(ColumnNames.Get(-1121685045), new DataColumn[] {
								this.idColumn}, true));
				this.idColumn.AllowDBNull = false;
				this.idColumn.Unique = true;
				this.numberColumn.AllowDBNull = false;
				this.firstTextColumn.MaxLength = 2147483647;
				this.secondTextColumn.MaxLength = 2147483647;
				this.thirdTextColumn.MaxLength = 2147483647;
				this.fourthTextColumn.MaxLength = 2147483647;
				this.referenceColumn.AllowDBNull = false;
				this.createdColumn.AllowDBNull = false;
				this.updatedColumn.AllowDBNull = false;
				this.countColumn.AllowDBNull = false;
				this.flagColumn.AllowDBNull = false;
			}

			[GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
			[DebuggerNonUserCodeAttribute()]
			public RepositoriesRow NewRepositoriesRow()
			{
				return ((RepositoriesRow)(this.NewRow()));
			}

			[DebuggerNonUserCodeAttribute()]
			[GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
			protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
			{
				return new RepositoriesRow(builder);
			}

			[DebuggerNonUserCodeAttribute()]
			[GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
			protected override System.Type GetRowType()
			{
				return typeof(RepositoriesRow);
			}

			[DebuggerNonUserCodeAttribute()]
			[GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
			protected override void OnRowChanged(DataRowChangeEventArgs e)
			{
				base.OnRowChanged(e);
				if ((this.rowChangedHandler != null))
				{
					this.rowChangedHandler(this, new RepositoriesRowChangeEvent(((RepositoriesRow)(e.Row)), e.Action));
				}
			}

			[DebuggerNonUserCodeAttribute()]
			[GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
			protected override void OnRowChanging(DataRowChangeEventArgs e)
			{
				base.OnRowChanging(e);
				if ((this.rowChangingHandler != null))
				{
					this.rowChangingHandler(this, new RepositoriesRowChangeEvent(((RepositoriesRow)(e.Row)), e.Action));
				}
			}

			[DebuggerNonUserCodeAttribute()]
			[GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
			protected override void OnRowDeleted(DataRowChangeEventArgs e)
			{
				base.OnRowDeleted(e);
				if ((this.rowDeletedHandler != null))
				{
					this.rowDeletedHandler(this, new RepositoriesRowChangeEvent(((RepositoriesRow)(e.Row)), e.Action));
				}
			}

			[GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
			[DebuggerNonUserCodeAttribute()]
			protected override void OnRowDeleting(DataRowChangeEventArgs e)
			{
				base.OnRowDeleting(e);
				if ((this.rowDeletingHandler != null))
				{
					this.rowDeletingHandler(this, new RepositoriesRowChangeEvent(((RepositoriesRow)(e.Row)), e.Action));
				}
			}

			[DebuggerNonUserCodeAttribute()]
			[GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
			public void RemoveRepositoriesRow(RepositoriesRow row)
			{
				this.Rows.Remove(row);
			}

			[GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
			[DebuggerNonUserCodeAttribute()]
			public static XmlSchemaComplexType GetTypedTableSchema(XmlSchemaSet xs)
			{
				System.IO.MemoryStream stream;
				XmlSchemaComplexType type = new XmlSchemaComplexType();
				XmlSchemaSequence sequence = new XmlSchemaSequence();
				ReviewAssistantDataSet ds = new ReviewAssistantDataSet();
				XmlSchemaAny any1 = new XmlSchemaAny();
				any1.Namespace = ColumnNames.Get(-1121684995);
				any1.MinOccurs = new decimal(0);
				any1.MaxOccurs = decimal.MaxValue;
				any1.ProcessContents = XmlSchemaContentProcessing.Lax;
				sequence.Items.Add(any1);
				XmlSchemaAny any2 = new XmlSchemaAny();
				any2.Namespace = ColumnNames.Get(-1121685100);
				any2.MinOccurs = new decimal(1);
				any2.ProcessContents = XmlSchemaContentProcessing.Lax;
				sequence.Items.Add(any2);
				XmlSchemaAttribute attribute1 = new XmlSchemaAttribute();
				attribute1.Name = ColumnNames.Get(-1121685084);
				attribute1.FixedValue = ds.Namespace;
				type.Attributes.Add(attribute1);
				XmlSchemaAttribute attribute2 = new XmlSchemaAttribute();
				attribute2.Name = ColumnNames.Get(-1121685164);
				attribute2.FixedValue = ColumnNames.Get(-1121686184);
				type.Attributes.Add(attribute2);
				type.Particle = sequence;
				XmlSchema dsSchema = ds.GetSchemaSerializable();
				if (xs.Contains(dsSchema.TargetNamespace))
				{
					stream = new System.IO.MemoryStream();
					System.IO.MemoryStream stream1 = new System.IO.MemoryStream();
					try
					{
						XmlSchema schema = null;
						dsSchema.Write(stream);
						IEnumerator schemas = xs.Schemas(dsSchema.TargetNamespace).GetEnumerator();
						while ((schemas.MoveNext() == true))
						{
							schema = ((XmlSchema)(schemas.Current));
							stream1.SetLength(0);
							schema.Write(stream1);
							if ((stream.Length == stream1.Length))
							{
								stream.Position = 0;
								stream1.Position = 0;
								while (((stream.Position != stream.Length) && (stream.ReadByte() == stream1.ReadByte())))
								{
								}
								if ((stream.Position == stream.Length))
								{
									return type;
								}
							}
						}
					}
					finally
					{
						if ((stream != null))
						{
							stream.Close();
						}
						if ((stream1 != null))
						{
							stream1.Close();
						}
					}
				}
				xs.Add(dsSchema);
				return type;
			}
		}

		[GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
		public sealed class FileItemsRowChangeEvent : EventArgs
		{
			private FileItemsRow row;
			private DataRowAction action;

			[GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
			[DebuggerNonUserCodeAttribute()]
			public FileItemsRowChangeEvent(FileItemsRow row, DataRowAction action)
			{
				this.row = row;
				this.action = action;
			}

			public FileItemsRow Row()
			{
				return this.row;
			}

			public DataRowAction Action()
			{
				return this.action;
			}
		}

		[GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
		public sealed class ProjectsRowChangeEvent : EventArgs
		{
			private ProjectsRow row;
			private DataRowAction action;
			
			[GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
			[DebuggerNonUserCodeAttribute()]
			public ProjectsRowChangeEvent(ProjectsRow row, DataRowAction action)
			{
				this.row = row;
				this.action = action;
			}
			
			public ProjectsRow Row()
			{
				return this.row;
			}
			
			public DataRowAction Action()
			{
				return this.action;
			}
		}

		[Serializable()]
		[XmlSchemaProviderAttribute("GetTypedTableSchema")]
		public sealed partial class FileItemsDataTable : TypedTableBase<FileItemsRow>
		{
			private DataColumn idColumn;
			private DataColumn textColumn;
			private DataColumn numberColumn;
			private DataColumn firstGuidColumn;
			private DataColumn secondGuidColumn;
			private DataColumn createdColumn;
			private DataColumn updatedColumn;
			private DataColumn countColumn;
			private DataColumn flagColumn;
			
			private FileItemsRowChangeEventHandler rowChangingHandler;
			
			private FileItemsRowChangeEventHandler rowChangedHandler;
			
			private FileItemsRowChangeEventHandler rowDeletingHandler;
			
			private FileItemsRowChangeEventHandler rowDeletedHandler;

			[GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
			[DebuggerNonUserCodeAttribute()]
			public FileItemsDataTable()
			{
				this.TableName = ColumnNames.Get(-1121681797);
				this.BeginInit();
				this.CreateColumns();
				this.EndInit();
			}

			[GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
			[DebuggerNonUserCodeAttribute()]
			internal FileItemsDataTable(DataTable table)
			{
				this.TableName = table.TableName;
				if ((table.CaseSensitive != table.DataSet.CaseSensitive))
				{
					this.CaseSensitive = table.CaseSensitive;
				}
				if ((table.Locale.ToString() != table.DataSet.Locale.ToString()))
				{
					this.Locale = table.Locale;
				}
				if ((table.Namespace != table.DataSet.Namespace))
				{
					this.Namespace = table.Namespace;
				}
				this.Prefix = table.Prefix;
				this.MinimumCapacity = table.MinimumCapacity;
			}

			[GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
			[DebuggerNonUserCodeAttribute()]
			protected FileItemsDataTable(SerializationInfo info, StreamingContext context) : 
					base(info, context)
			{
				this.InitializeVars();
			}

			public DataColumn IdColumn()
			{
				return this.idColumn;
			}
			
			public DataColumn TextColumn()
			{
				return this.textColumn;
			}
			
			public DataColumn NumberColumn()
			{
				return this.numberColumn;
			}
			
			public DataColumn FirstGuidColumn()
			{
				return this.firstGuidColumn;
			}
			
			public DataColumn SecondGuidColumn()
			{
				return this.secondGuidColumn;
			}
			
			public DataColumn CreatedColumn()
			{
				return this.createdColumn;
			}
			
			public DataColumn UpdatedColumn()
			{
				return this.updatedColumn;
			}
			
			public DataColumn CountColumn()
			{
				return this.countColumn;
			}
			
			public DataColumn FlagColumn()
			{
				return this.flagColumn;
			}
			
			public int GetRowCount()
			{
				return this.Rows.Count;
			}
			
			public FileItemsRow GetRowAt(int index)
			{
				return ((FileItemsRow)(this.Rows[index]));
			}
			
			public void AddFileItemsRowChanging(FileItemsRowChangeEventHandler handler)
			{
				FileItemsRowChangeEventHandler current = this.rowChangingHandler;
				FileItemsRowChangeEventHandler previous;
				do
				{
					previous = current;
					FileItemsRowChangeEventHandler updated = ((FileItemsRowChangeEventHandler)(System.Delegate.Combine(previous, handler)));
					current = Interlocked.CompareExchange(ref this.rowChangingHandler, updated, previous);
				}
				while (((object)current != (object)previous));
			}
			
			public void RemoveFileItemsRowChanging(FileItemsRowChangeEventHandler handler)
			{
				FileItemsRowChangeEventHandler current = this.rowChangingHandler;
				FileItemsRowChangeEventHandler previous;
				do
				{
					previous = current;
					FileItemsRowChangeEventHandler updated = ((FileItemsRowChangeEventHandler)(System.Delegate.Remove(previous, handler)));
					current = Interlocked.CompareExchange(ref this.rowChangingHandler, updated, previous);
				}
				while (((object)current != (object)previous));
			}
			
			public void AddFileItemsRowChanged(FileItemsRowChangeEventHandler handler)
			{
				FileItemsRowChangeEventHandler current = this.rowChangedHandler;
				FileItemsRowChangeEventHandler previous;
				do
				{
					previous = current;
					FileItemsRowChangeEventHandler updated = ((FileItemsRowChangeEventHandler)(System.Delegate.Combine(previous, handler)));
					current = Interlocked.CompareExchange(ref this.rowChangedHandler, updated, previous);
				}
				while (((object)current != (object)previous));
			}
			
			public void RemoveFileItemsRowChanged(FileItemsRowChangeEventHandler handler)
			{
				FileItemsRowChangeEventHandler current = this.rowChangedHandler;
				FileItemsRowChangeEventHandler previous;
				do
				{
					previous = current;
					FileItemsRowChangeEventHandler updated = ((FileItemsRowChangeEventHandler)(System.Delegate.Remove(previous, handler)));
					current = Interlocked.CompareExchange(ref this.rowChangedHandler, updated, previous);
				}
				while (((object)current != (object)previous));
			}
			
			public void AddFileItemsRowDeleting(FileItemsRowChangeEventHandler handler)
			{
				FileItemsRowChangeEventHandler current = this.rowDeletingHandler;
				FileItemsRowChangeEventHandler previous;
				do
				{
					previous = current;
					FileItemsRowChangeEventHandler updated = ((FileItemsRowChangeEventHandler)(System.Delegate.Combine(previous, handler)));
					current = Interlocked.CompareExchange(ref this.rowDeletingHandler, updated, previous);
				}
				while (((object)current != (object)previous));
			}
			
			public void RemoveFileItemsRowDeleting(FileItemsRowChangeEventHandler handler)
			{
				FileItemsRowChangeEventHandler current = this.rowDeletingHandler;
				FileItemsRowChangeEventHandler previous;
				do
				{
					previous = current;
					FileItemsRowChangeEventHandler updated = ((FileItemsRowChangeEventHandler)(System.Delegate.Remove(previous, handler)));
					current = Interlocked.CompareExchange(ref this.rowDeletingHandler, updated, previous);
				}
				while (((object)current != (object)previous));
			}
			
			public void AddFileItemsRowDeleted(FileItemsRowChangeEventHandler handler)
			{
				FileItemsRowChangeEventHandler current = this.rowDeletedHandler;
				FileItemsRowChangeEventHandler previous;
				do
				{
					previous = current;
					FileItemsRowChangeEventHandler updated = ((FileItemsRowChangeEventHandler)(System.Delegate.Combine(previous, handler)));
					current = Interlocked.CompareExchange(ref this.rowDeletedHandler, updated, previous);
				}
				while (((object)current != (object)previous));
			}
			
			public void RemoveFileItemsRowDeleted(FileItemsRowChangeEventHandler handler)
			{
				FileItemsRowChangeEventHandler current = this.rowDeletedHandler;
				FileItemsRowChangeEventHandler previous;
				do
				{
					previous = current;
					FileItemsRowChangeEventHandler updated = ((FileItemsRowChangeEventHandler)(System.Delegate.Remove(previous, handler)));
					current = Interlocked.CompareExchange(ref this.rowDeletedHandler, updated, previous);
				}
				while (((object)current != (object)previous));
			}

			[DebuggerNonUserCodeAttribute()]
			[GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
			public void AddFileItemsRow(FileItemsRow row)
			{
				this.Rows.Add(row);
			}

			[GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
			[DebuggerNonUserCodeAttribute()]
			public FileItemsRow CreateFileItemsRow(System.Guid id, string text, int number, ReviewAssistantDataSet.ReviewEditionsRow reviewEditionsRow, ReviewAssistantDataSet.UsersRow usersRow, System.DateTime created, System.DateTime updated, int count, bool flag)
			{
				FileItemsRow rowFileItemsRow = ((FileItemsRow)(this.NewRow()));
				object[] columnValuesArray = new object[] {
						id,
						text,
						number,
						null,
						null,
						created,
						updated,
						count,
						flag};
				if ((reviewEditionsRow != null))
				{
					columnValuesArray[3] = reviewEditionsRow[0];
				}
				if ((usersRow != null))
				{
					columnValuesArray[4] = usersRow[0];
				}
				rowFileItemsRow.ItemArray = columnValuesArray;
				this.Rows.Add(rowFileItemsRow);
				return rowFileItemsRow;
			}
			
			[GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
			[DebuggerNonUserCodeAttribute()]
			public FileItemsRow FindById(System.Guid id)
			{
				return ((FileItemsRow)(this.Rows.Find(new object[] {
							id})));
			}

			[DebuggerNonUserCodeAttribute()]
			[GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
			public override DataTable Clone()
			{
				FileItemsDataTable cln = ((FileItemsDataTable)(base.Clone()));
				cln.InitializeVars();
				return cln;
			}

			[GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
			[DebuggerNonUserCodeAttribute()]
			protected override DataTable CreateInstance()
			{
				return new FileItemsDataTable();
			}

			[DebuggerNonUserCodeAttribute()]
			[GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
			internal void InitializeVars()
			{
				this.idColumn = base.Columns[ColumnNames.Get(-1121685427)];
				this.textColumn = base.Columns[ColumnNames.Get(-1121684935)];
				this.numberColumn = base.Columns[ColumnNames.Get(-1121684302)];
				this.firstGuidColumn = base.Columns[ColumnNames.Get(-1121684318)];
				this.secondGuidColumn = base.Columns[ColumnNames.Get(-1121684408)];
				this.createdColumn = base.Columns[ColumnNames.Get(-1121682371)];
				this.updatedColumn = base.Columns[ColumnNames.Get(-1121682389)];
				this.countColumn = base.Columns[ColumnNames.Get(-1121685027)];
				this.flagColumn = base.Columns[ColumnNames.Get(-1121683472)];
			}

			[GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
			[DebuggerNonUserCodeAttribute()]
			private void CreateColumns()
			{
				this.idColumn = new DataColumn(ColumnNames.Get(-1121685427), typeof(System.Guid), null, MappingType.Element);
				base.Columns.Add(this.idColumn);
				this.textColumn = new DataColumn(ColumnNames.Get(-1121684935), typeof(string), null, MappingType.Element);
				base.Columns.Add(this.textColumn);
				this.numberColumn = new DataColumn(ColumnNames.Get(-1121684302), typeof(int), null, MappingType.Element);
				base.Columns.Add(this.numberColumn);
				this.firstGuidColumn = new DataColumn(ColumnNames.Get(-1121684318), typeof(System.Guid), null, MappingType.Element);
				base.Columns.Add(this.firstGuidColumn);
				this.secondGuidColumn = new DataColumn(ColumnNames.Get(-1121684408), typeof(System.Guid), null, MappingType.Element);
				base.Columns.Add(this.secondGuidColumn);
				this.createdColumn = new DataColumn(ColumnNames.Get(-1121682371), typeof(System.DateTime), null, MappingType.Element);
				base.Columns.Add(this.createdColumn);
				this.updatedColumn = new DataColumn(ColumnNames.Get(-1121682389), typeof(System.DateTime), null, MappingType.Element);
				base.Columns.Add(this.updatedColumn);
				this.countColumn = new DataColumn(ColumnNames.Get(-1121685027), typeof(int), null, MappingType.Element);
				base.Columns.Add(this.countColumn);
				this.flagColumn = new DataColumn(ColumnNames.Get(-1121683472), typeof(bool), null, MappingType.Element);
				base.Columns.Add(this.flagColumn);
				this.Constraints.Add(new UniqueConstraint(ColumnNames.Get(-1121685045), new DataColumn[] {
								this.idColumn}, true));
				this.idColumn.AllowDBNull = false;
				this.idColumn.Unique = true;
				this.textColumn.MaxLength = 2147483647;
				this.numberColumn.AllowDBNull = false;
				this.firstGuidColumn.AllowDBNull = false;
				this.createdColumn.AllowDBNull = false;
				this.updatedColumn.AllowDBNull = false;
				this.countColumn.AllowDBNull = false;
				this.flagColumn.AllowDBNull = false;
			}

			[DebuggerNonUserCodeAttribute()]
			[GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
			public FileItemsRow NewFileItemsRow()
			{
				return ((FileItemsRow)(this.NewRow()));
			}

			[DebuggerNonUserCodeAttribute()]
			[GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
			protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
			{
				return new FileItemsRow(builder);
			}

			[DebuggerNonUserCodeAttribute()]
			[GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
			protected override System.Type GetRowType()
			{
				return typeof(FileItemsRow);
			}

			[DebuggerNonUserCodeAttribute()]
			[GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
			protected override void OnRowChanged(DataRowChangeEventArgs e)
			{
				base.OnRowChanged(e);
				if ((this.rowChangedHandler != null))
				{
					this.rowChangedHandler(this, new FileItemsRowChangeEvent(((FileItemsRow)(e.Row)), e.Action));
				}
			}

			[DebuggerNonUserCodeAttribute()]
			[GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
			protected override void OnRowChanging(DataRowChangeEventArgs e)
			{
				base.OnRowChanging(e);
				if ((this.rowChangingHandler != null))
				{
					this.rowChangingHandler(this, new FileItemsRowChangeEvent(((FileItemsRow)(e.Row)), e.Action));
				}
			}

			[DebuggerNonUserCodeAttribute()]
			[GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
			protected override void OnRowDeleted(DataRowChangeEventArgs e)
			{
				base.OnRowDeleted(e);
				if ((this.rowDeletedHandler != null))
				{
					this.rowDeletedHandler(this, new FileItemsRowChangeEvent(((FileItemsRow)(e.Row)), e.Action));
				}
			}

			[GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
			[DebuggerNonUserCodeAttribute()]
			protected override void OnRowDeleting(DataRowChangeEventArgs e)
			{
				base.OnRowDeleting(e);
				if ((this.rowDeletingHandler != null))
				{
					this.rowDeletingHandler(this, new FileItemsRowChangeEvent(((FileItemsRow)(e.Row)), e.Action));
				}
			}

			[DebuggerNonUserCodeAttribute()]
			[GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
			public void RemoveFileItemsRow(FileItemsRow row)
			{
				this.Rows.Remove(row);
			}
		}
	}
}
