/*
 * A View with no behaviour of its own, relying on View's defaults.
 */
using UnityEngine;

public class BattleView : View
{
	
}
