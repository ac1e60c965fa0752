// Stands in for the Wwise sound engine's AKRESULT, the result code of AkSoundEngine's calls;
// the stand-in only ever answers AK_Success (Wwise's value 1).
public enum AKRESULT
{
	AK_Success = 1,
}
