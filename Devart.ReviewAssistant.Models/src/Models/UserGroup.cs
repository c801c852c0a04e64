/*
 * Holds a list of user IDs and compares groups by those IDs in list order.
 */
using System;
using System.Collections.Generic;

namespace Devart.ReviewAssistant.Models
{
    public class UserGroup
    {
		public UserGroup()
        {
			_Users = new List<Guid>();
        }

		public UserGroup(List<Guid> userGroup)
        {
			// Sorts the caller's list in place and keeps that same list, so groups built from the
			// same IDs in any order compare equal.
			userGroup.Sort((firstId, secondId) => firstId.CompareTo(secondId));
			_Users = userGroup;
        }

		List<Guid> _Users;
		public List<Guid> Users
		{
			get { return _Users; }
		}

		public override bool Equals(object obj)
		{
			UserGroup userGroup = obj as UserGroup;
			if (userGroup != null)
			{
				if (userGroup.Users.Count == Users.Count)
				{
					for (int i = 0; i < Users.Count; i++)
					{
						if (userGroup.Users[i] != Users[i])
							return false;
					}
					return true;
				}				
			}
			return false;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
    }
}
