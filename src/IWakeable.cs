/// <summary>
/// An object that went to sleep (died) and that the Rewinder wakes up again when the rewind clock
/// passes the moment it slept. A disposable one is destroyed when it is not rewound in time.
/// </summary>
public interface IWakeable
{
	void WakeUp();

	bool IsDisposable();
}
