// Stand-in for the local notifications plugin (Assets.SimpleAndroidNotifications): only its namespace is used; a namespace exists only through a type, hence the placeholder.
namespace Assets.SimpleAndroidNotifications
{
    internal static class Placeholder { }
}
