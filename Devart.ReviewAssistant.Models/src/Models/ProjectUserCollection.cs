/*
 * Adds lookup of project users by UserId. It uses a dictionary that is built on first use and
 * thrown away on every Changed event, so the next lookup rebuilds it from the current items.
 */
using System;
using System.Collections.Generic;

namespace Devart.ReviewAssistant.Models
{
	public class ProjectUserCollection : ItemCollection<ProjectUser>
	{
		#region Constructors
		public ProjectUserCollection()
		{
			Changed += (sender, args) => { _itemsByUserId = null; };
		}
		#endregion

		#region Methods
		private Dictionary<Guid, ProjectUser> _itemsByUserId;
		public ProjectUser GetProjectUser(Guid userId)
		{
			if (_itemsByUserId == null)
			{
				_itemsByUserId = new Dictionary<Guid, ProjectUser>();
				foreach (ProjectUser projectUser in this)
				{
					// Dictionary.Add throws an ArgumentException if two items share a UserId.
					_itemsByUserId.Add(projectUser.UserId, projectUser);
				}
			}
			
			ProjectUser result;
			// An unknown userId leaves result null, and null is what the caller gets.
			_itemsByUserId.TryGetValue(userId, out result);
			return result;
		}
        #endregion
	}
}
