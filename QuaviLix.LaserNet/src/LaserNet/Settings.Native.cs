/*
 * Typed getters and setters that forward to the Module1 settings functions with the object's
 * native settings pointer, plus ReleaseNative methods that hand each class's native block to
 * Module1.Release and then clear the pointer.
 */
using System;
using System.Runtime.InteropServices;
namespace QuaviLix.LaserNet
{
	public partial class Settings
	{
		/// <summary>
		/// A missing key reads as "".
		/// </summary>
		public unsafe String GetString(String key) { return Module1.SettingsGetString(settings, key, ""); }
		public unsafe String GetString(String key, String defaultValue) { return Module1.SettingsGetString(settings, key, defaultValue); }
		/// <summary>
		/// Reads through the same SettingsGetString call as GetString, with the same empty-string
		/// default.
		/// </summary>
		public unsafe String GetStringEncrypted(String key) { return Module1.SettingsGetString(settings, key, ""); }
		public unsafe int GetInt32(String key, int defaultValue) { return Module1.SettingsGetInt32(settings, key, defaultValue); }
		/// <summary>
		/// Marshalled as a one-byte boolean, like the other bool return here and the SetBool
		/// argument.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool GetBool(String key) { return Module1.SettingsGetBool(settings, key); }
		public unsafe void SetString(String key, String value) { Module1.SettingsSetString(settings, key, value); }
		public unsafe void SetStringEncrypted(String key, String value) { Module1.SettingsSetString(settings, key, value); }
		public unsafe void SetInt32(String key, int value) { Module1.SettingsSetInt32(settings, key, value); }
		public unsafe void SetBool(String key, [MarshalAs(UnmanagedType.U1)] bool value) { Module1.SettingsSetBool(settings, key, value); }
		/// <summary>
		/// Clearing the pointer after release keeps this object from still holding the address of
		/// the released block.
		/// </summary>
		private unsafe void ReleaseNative() { Module1.Release(settings); settings = null; }
	}
	public partial class ConfigurationObject
	{
		private unsafe void ReleaseNative() { Module1.Release(configObject); configObject = null; }
	}
	public partial class JobModuleConfiguration
	{
		private unsafe void ReleaseNative() { Module1.Release(configObject); configObject = null; }
	}
	public partial class JobInfoProfileConfiguration
	{
		private unsafe void ReleaseNative() { Module1.Release(configObject); configObject = null; }
	}
}
