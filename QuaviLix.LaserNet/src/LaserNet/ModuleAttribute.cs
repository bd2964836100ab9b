using System;
namespace QuaviLix.LaserNet
{
	/// <summary>
	/// Names a module class to the engine; a module and its UI class carry the same name, type and
	/// GUID so the engine pairs the two.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	public class ModuleAttribute: Attribute
	{
		public ModuleAttribute(String name, JobModuleType type, String guid) {
			Name = name;
			Type = type;
			Guid = guid;
		}
		public String Name { get; }
		public JobModuleType Type { get; }
		public String Guid { get; }
	}
}
