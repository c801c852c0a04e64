/*
 * Holds a serializable key and value pair that raises the shared model Changed notification
 * whenever either one is set to a different string.
 */
using System;
using System.Runtime.Serialization;

namespace Devart.ReviewAssistant.Models
{
	[DataContract]
	public class DatabaseParameter : ModelBase<DatabaseParameter>
	{
		private string _key;
		private string _value;

		public DatabaseParameter()
		{
		}

		#region Database properties

		[DataMember]
		public string Key
		{
			get { return _key; }
			set
			{
				// Setting the same value is a no-op; otherwise the write is bracketed by
				// BeginUpdate and EndUpdate, so Changed fires once here, or is deferred until an
				// enclosing update such as Assign finishes.
				if(_key != value)
				{
					BeginUpdate();
					try
					{
						_key = value;
						OnChange();
					}
					finally
					{
						EndUpdate();
					}
				}
			}
		}

		[DataMember]
		public string Value
		{
			get { return _value; }
			set
			{
				if(_value != value)
				{
					BeginUpdate();
					try
					{
						_value = value;
						OnChange();
					}
					finally
					{
						EndUpdate();
					}
				}
			}
		}

		#endregion

		#region Merge

		private void ComplexTypeValuesChanged(object sender, EventArgs e)
		{
			OnChange();
		}

		#endregion

		protected override void AssignInternal(DatabaseParameter obj)
		{
			this.Key = obj.Key;
			this.Value = obj.Value;
		}
	}
}
