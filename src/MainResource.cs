/*
 * Shares one ResourceManager over the assembly's AppResource strings, with a static lookup of a
 * string by key.
 */
namespace DeskNotes
{
  using System.Resources;

  public class MainResource
  {
    public static ResourceManager mainResource = new ResourceManager("DeskNotes.Resources.AppResource", System.Reflection.Assembly.GetExecutingAssembly());

    public static string GetString(string key)
    {
      return mainResource.GetString(key);
    }
  }

}
