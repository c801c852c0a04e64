using System.Xml;
using System.IO;

#if RAREV
namespace Devart.ReviewAssistant.Rev
#else
namespace Devart.ReviewAssistant.Models
#endif
{
	/// <summary>
	/// Сериализуемая из xml модель.
	/// </summary>
	public abstract class SerializableModel : ModelBase
	{
		private bool _isLoading;

		protected SerializableModel()
		{
		}

		public bool IsLoading
		{
			get { return _isLoading; }
		}

		private void SetIsLoading(bool value)
		{
			_isLoading = value;
		}

		public void Save(string fileName)
		{
			try
			{
				Directory.CreateDirectory(Path.GetDirectoryName(fileName));
				using (Stream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.None))
				{
					XmlTextWriter xmlTextWriter = new XmlTextWriter(stream, System.Text.Encoding.UTF8);
					xmlTextWriter.Formatting = Formatting.Indented;
					Save(xmlTextWriter);
				}
			}
			catch
			{
				if (File.Exists(fileName))
					File.Delete(fileName);
				throw;
			}
		}

		public void Load(string fileName)
		{
			bool needSave = false;
			try
			{
				try
				{
					using (Stream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
					{
						SetIsLoading(true);
						var xmlTextReader = new XmlTextReader(stream);
						xmlTextReader.XmlResolver = null;
						needSave = !Load(xmlTextReader);
					}
				}
				catch
				{
					needSave = true;
				}
			}
			finally
			{
				SetIsLoading(false);
			}
			
			if (needSave)
			{
				Save(fileName);
			}
		}

		protected abstract bool Load(XmlTextReader reader);

		protected abstract void Save(XmlTextWriter writer);
	}
}
