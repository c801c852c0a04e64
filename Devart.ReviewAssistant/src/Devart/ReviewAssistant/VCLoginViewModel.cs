/*
 * Backs a version-control login dialog by passing the user name, password, authentication choice
 * and save-password flag straight through to the VCLogOnInfo it is given, so edits land in that
 * object with no separate apply step.
 */
using System.Collections.Generic;
using Devart.Common;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.VersionControl;
using System;

namespace Devart.ReviewAssistant
{
	public class VCLoginViewModel : ViewModelBase
	{
		readonly RepositoryInfo repositoryInfo;
		private readonly VCLogOnInfo loginInfo;
		private List<string> authenticationModes;
		private string selectedAuthentication;


		public VCLoginViewModel(RepositoryInfo repositoryInfo, VCLogOnInfo loginInfo, AuthenticationMode authenticationMode)
		{
			this.repositoryInfo = repositoryInfo;
			this.loginInfo = loginInfo;
			SelectedAuthentication = authenticationMode.GetEnumDescription();
		}

		public string Title { get { return "Input " + EnumDescription.FromValue(repositoryInfo.Type); } }
		public string User { get { return loginInfo.User; } set { loginInfo.User = value; } }
		public string Password
		{
			// The getter returns the encoded form of the stored password and the setter decodes
			// before storing, so the binding only ever sees the encoded value.
			get { return PasswordEncodeHelper.EncodePassword(loginInfo.Password); }
			set { loginInfo.Password = PasswordEncodeHelper.DecodePassword(value); }
		}

		/// <summary>
		/// Built once on first read from the AuthenticationMode descriptions, with Visual Studio
		/// authentication removed when GetVsVersion reports below 14.
		/// </summary>
		public List<string> AuthentiationModes
		{
			get
			{
				if (authenticationModes == null)
				{
					authenticationModes = new List<string>(typeof (AuthenticationMode).GetEnumDescriptions());
					if (GlobalServiceProvider.GetService<IResourceManager>().GetVsVersion() < 14)
						authenticationModes.Remove(AuthenticationMode.VisualStudioAuthentication.GetEnumDescription());
				}
				return authenticationModes;
			}
		}

		public string SelectedAuthentication
		{
			get { return selectedAuthentication; }
			// Choosing Windows authentication sets UseWindowsAuthentication, and any other choice
			// clears it. The change is raised for ShowLoginAndPassword because that property
			// depends on this value.
			set
			{
				selectedAuthentication = value;
				this.loginInfo.UseWindowsAuthentication = (value == AuthenticationMode.WindowsAuthentication.GetEnumDescription());
				OnPropertyChanged("ShowLoginAndPassword");
			}
		}

		public bool ShowLoginAndPassword
		{
			get
			{
				// Credential fields show for every non-Git repository, and for Git only with basic
				// authentication.
				return RepositoryType != RepositoryType.Git || SelectedAuthentication == AuthenticationMode.BasicAuthentication.GetEnumDescription();
			}
		}

		public bool AllowSavePassword
		{
			get { return loginInfo.AllowSavePassword; }
			set { loginInfo.AllowSavePassword = value; }
		}

		public RepositoryType RepositoryType { get { return repositoryInfo.Type; } }
	}
}
