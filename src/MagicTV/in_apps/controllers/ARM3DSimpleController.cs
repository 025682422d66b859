/*
 * Declares a MonoBehaviour with no members, so attaching it adds no behaviour.
 */
using ARM;
using UnityEngine;

namespace MagicTV.in_apps.controllers 
{
	public class ARM3DSimpleController : MonoBehaviour{
	}
}
