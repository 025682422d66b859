// Stand-in for the native pop-up plug-in (MNDialogResult): the button the user chose in a MobileNativeDialog.
public enum MNDialogResult
{
	YES,
	NO
}
