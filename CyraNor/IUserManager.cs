/*
 * Contract exposing the current UserWithRoles, whether one is available, and a Changed event.
 */
using System;

namespace CyraNor
{
	public  interface IUserManager
	{
		bool  UserAvailable
		{ get; }
		UserWithRoles  User
		{ get; }
		event Action Changed;
		
	}
}
