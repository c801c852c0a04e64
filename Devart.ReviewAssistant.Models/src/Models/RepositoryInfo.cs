/*
 * Identifies where a repository lives by its type, host and remote directory, and gives value
 * equality over those three values. Equals delegates to MemberwiseEquals from the base.
 * GetHashCode XORs the three hashes, treating a null string as zero.
 */
using System;
using System.Runtime.Serialization;
using Devart.ReviewAssistant.Common;

namespace Devart.ReviewAssistant.Models
{
	[DataContract]
	public class RepositoryInfo : ModelBase<RepositoryInfo>, IEquatable<RepositoryInfo>
	{
		#region Constructors
		public RepositoryInfo()
		{
		}
		#endregion

		#region Properties

		[DataMember]	
		public RepositoryType Type
		{
			get
			{
				return _type;
			}
			set
			{
				if (_type != value)
				{
					BeginUpdate();
					try
					{
						_type = value;
						OnChange();
					}
					finally
					{
						EndUpdate();
					}
				}
			}
		}
		RepositoryType _type;
		
		[DataMember]	
		public string Host
		{
			get
			{
				return _host;
			}
			set
			{
				if (_host != value)
				{
					BeginUpdate();
					try
					{
						_host = value;
						OnChange();
					}
					finally
					{
						EndUpdate();
					}
				}
			}
		}
		string _host;
		
		[DataMember]	
		public string RemoteDirectory
		{
			get
			{
				return _remoteDirectory;
			}
			set
			{
				if (_remoteDirectory != value)
				{
					BeginUpdate();
					try
					{
						_remoteDirectory = value;
						OnChange();
					}
					finally
					{
						EndUpdate();
					}
				}
			}
		}
		string _remoteDirectory;

		#endregion

		#region Methods
		public override bool Equals(object obj)
		{
			// Any argument that is not a RepositoryInfo, null included, gives false.
			return (obj is RepositoryInfo) && Equals((RepositoryInfo)obj);
		}

		public override int GetHashCode()
		{
			// For example, with Host and RemoteDirectory both null, the hash is just Type's hash.
			// Because the hash reads settable properties, an instance used as a dictionary key
			// must not change while it is stored.
			return (Host != null ? Host.GetHashCode() : 0)
				^ (RemoteDirectory != null ? RemoteDirectory.GetHashCode() : 0)
				^ Type.GetHashCode();
		}

		public bool Equals(RepositoryInfo other)
		{
			return MemberwiseEquals(other);
		}

		protected override void AssignInternal(RepositoryInfo obj)
		{
			// Copies through the setters, so only values that differ raise OnChange.
			Type = obj.Type;
			Host = obj.Host;
			RemoteDirectory = obj.RemoteDirectory;
		}
		
		#region Complex Type Values

		private void ComplexTypeValuesChanged(object sender, EventArgs e)
		{
			OnChange();
		}

		#endregion
        #endregion
	}
}
