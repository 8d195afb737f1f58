// WelnoTroControl.SettingsAndEditors.cs imports WelnoTro.Properties; the plug-in keeps no settings or resources there yet.
namespace WelnoTro.Properties
{
}
