// Stand-in for UnityScript's Array (GameManager): a list with Add, Remove and enumeration.
namespace UnityScript.Lang {
	public class Array : System.Collections.ArrayList {
	}
}
