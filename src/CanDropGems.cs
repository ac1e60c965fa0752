/*
 * Vetoes a drop by returning false, with a warning, when the store says count gems can't be
 * gifted.
 */
using UnityEngine;
using TaldeDex;

public class CanDropGems : MonoBehaviour, ICanDrop {

    public int count = 0;

	public bool CanDrop()
	{
		IStore store = Services.GetInstance().GetStore();
		 
		if( ! store.CanGiftVC( "gems", count ) )
		{
			Log.w("Can't drop {0} gems!", count);
			return false;
		}

		return true;
	}
}
