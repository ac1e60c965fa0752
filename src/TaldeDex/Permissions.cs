/*
 * Names permission keys and declares an interface for checking and requesting a permission.
 */
namespace TaldeDex {
public static class PermissionsKeys{
	public const string WriteExternalStorage = "WriteExternalStorage";
}
public interface IPermissions {
	bool PermissionIsGranted(string permissionKey);
	void AskForPermission(string permissionKey);
	}
public delegate object GetAdditionalMetadataDelegate(string key);
} //namespace TaldeDex
