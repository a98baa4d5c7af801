/*
 * Declares an empty class with no state and an empty constructor.
 */
using UnityEngine;

namespace Quadris3D {
	class DetailSwitcher
	{
	    public DetailSwitcher() {	        
	    }
	}
}
