/// <summary>
/// The add-in's application class. Its assembly is the add-in's own, which locates the folder
/// that holds the add-in's data files.
/// </summary>
internal sealed class App
{
}
