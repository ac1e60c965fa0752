/// <summary>
/// A camera control of the album (drag, zoom, auto zoom) on the AlbumCameraHandler's GameObject,
/// switched on and off together through AlbumCameraHandler.ControlsEnabled.
/// </summary>
public interface IAlbumCameraControl
{
	void SetEnable(bool state);
}
