// Stand-in for the Revit API (not Autodesk's RevitAPI.dll). This file: Autodesk.Revit.ApplicationServices
// (Application with its language, shared parameter file and creation object, LanguageType) and
// Autodesk.Revit.Creation (NewCategorySet, NewInstanceBinding).
//
// Construction surface that belongs to this stand-in, not to the Revit API:
//   new Application([language])   the session; Documents take it in their constructor
using System.IO;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.ApplicationServices
{
	public enum LanguageType
	{
		Unknown = -1, English_USA = 0, German = 1, Spanish = 2, French = 3, Italian = 4, Dutch = 5,
		Chinese_Simplified = 6, Chinese_Traditional = 7, Japanese = 8, Korean = 9, Russian = 10, Czech = 11,
		Polish = 12, Hungarian = 13, Brazilian_Portuguese = 14, English_GB = 15
	}

	public class Application
	{
		public Application(LanguageType language = LanguageType.English_USA) { Language = language; }

		public LanguageType Language { get; }
		public string SharedParametersFilename { get; set; } = string.Empty;
		public Creation.Application Create { get; } = new Creation.Application();

		/// <summary>Reads the file named by SharedParametersFilename; null when there is none.</summary>
		public DefinitionFile OpenSharedParameterFile() =>
			string.IsNullOrEmpty(SharedParametersFilename) || !File.Exists(SharedParametersFilename) ? null : DefinitionFile.Read(SharedParametersFilename);
	}
}

namespace Autodesk.Revit.Creation
{
	public class Application
	{
		internal Application() { }
		public CategorySet NewCategorySet() => new CategorySet();
		public InstanceBinding NewInstanceBinding(CategorySet categorySet) => new InstanceBinding(categorySet);
	}
}
