/*
 * Empty MonoBehaviour with no fields or logic of its own.
 */
using UnityEngine;

namespace Battle_Royale
{
	public class PlayerSpawn : MonoBehaviour
	{
	}
}
