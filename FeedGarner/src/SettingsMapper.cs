using System;
using com.db4o;

namespace FeedGarner.src
{
	/// <summary>
	/// Manages persistence of <see cref="Settings"/>.
	/// </summary>
	public class SettingsMapper
	{
		/// <summary>
		/// Finds the first instance of <see cref="Settings"/>.
		/// </summary>
		/// <returns></returns>
		public static Settings Find()
		{
			Settings settings = null;
			ObjectContainer session = null;

			try
			{
				session = DatabaseManager.GetSession();
				// Only the first stored Settings is used. Any failure is logged and null returned,
				// which makes Settings.Initialise build defaults.
				settings = (Settings) session.get(typeof(Settings)).next();
			}
			catch (Exception e)
			{
				// Before any settings exist, the failure is logged as the default settings say.
				if (Settings.GetSettings == null || Settings.GetSettings.UseLog) ErrorLog.Log("SettingsMapper.Find", e.Message);
			}

			return settings;
		}

		/// <summary>
		/// Commits the changes to the database.
		/// </summary>
		/// <param name="settings">The instance of <see cref="Settings"/> that has changed.</param>
		/// <returns></returns>
		public static bool Save(Settings settings)
		{
			bool result = true;
			ObjectContainer session = null;

			try
			{
				session = DatabaseManager.GetSession();
				// db4o stores a new object or updates one it already knows. Nothing is committed
				// here.
				session.set(settings);
			}
			catch (Exception e)
			{
				// False tells the caller the object was not stored.
				result = false;
				if (Settings.GetSettings.UseLog) ErrorLog.Log("SettingsMapper.Save", e.Message);
			}

			return result;
		}
	}
}
