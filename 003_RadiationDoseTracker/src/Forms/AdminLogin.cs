using System;
using RadiationDoseTracker.Database;
using RadiationDoseTracker.Utils;

namespace RadiationDoseTracker.Forms
{
	/// <summary>
	/// Asks for the credentials of a user who holds DesieredPermission, before an
	/// administrative action. The signed-in user (Program.USER) stays as it is.
	/// </summary>
	public class AdminLogin : Login
	{
		public AdminLogin()
		{
			DesieredPermission = Security.Permission.SYSTEM_ADMIN;
		}

		/// <summary>
		/// The right the credentials must carry; system administration unless set.
		/// </summary>
		public Security.Permission DesieredPermission { get; set; }

		public override bool TryLogin( String login, String password )
		{
			RDTDataSet.UsersRow user = FIND_OPERATOR( login, password );
			return user != null && Security.CHECK_RIGHT( DesieredPermission, user );
		}

		protected override String RefusedMessage
		{
			get { return Properties.Resources.Wrong_login_password_combination_for_administrative_login; }
		}
	}
}
