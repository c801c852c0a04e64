using System;
using System.Xml.Serialization;

#if RAREV
using Devart.ReviewAssistant.Rev.Types;
using System.ComponentModel;
#else
using System.Runtime.Serialization;
using Devart.ReviewAssistant.Common;
#endif

#if RAREV
namespace Devart.ReviewAssistant.Rev
#else
namespace Devart.ReviewAssistant.Models
#endif
{
#if RAREV
	[Serializable]
#else
	[DataContract]
#endif
	public class RowInfo : ModelBase<RowInfo>
	{
		private DateTime _created;
		private DateTime _modified;
		private int _version;

		public RowInfo()
		{
		}

		public static RowInfo Now
		{
			get
			{
				var rowInfo = new RowInfo();
				rowInfo.Created = DateTimeHelper.Now;
				rowInfo.Modified = rowInfo.Created;
				return rowInfo;
			}
		}

#if RAREV
		[Category("Metadata")]
#else
		[DataMember]
#endif
		public DateTime Created
		{
			get { return _created; }
			set
			{
				if (_created != value)
				{
					BeginUpdate();
					try
					{
						_created = value;
						OnChange();
					}
					finally
					{
						EndUpdate();
					}
				}
			}
		}

#if RAREV
		[Category("Metadata")]
#else
		[DataMember]
#endif
		public DateTime Modified
		{
			get { return _modified; }
			set
			{
				if (_modified != value)
				{
					BeginUpdate();
					try
					{
						_modified = value;
						OnChange();
					}
					finally
					{
						EndUpdate();
					}
				}
			}
		}

#if RAREV
		[Browsable(false)]
#else
		[DataMember]
#endif
		public int Version
		{
			get { return _version; }
			set
			{
				if (_version != value)
				{
					BeginUpdate();
					try
					{
						_version = value;
						OnChange();
					}
					finally
					{
						EndUpdate();
					}
				}
			}
		}

		protected override void AssignInternal(RowInfo obj)
		{
			Created = obj.Created;
			Modified = obj.Modified;
			Version = obj.Version;
		}

		private void ComplexTypeValuesChanged(object sender, EventArgs e)
		{
			OnChange();
		}

	}
}
