/*
 * Memberless marker component; AuthoringARPlatform finds its GameObject's Camera by this type.
 */
using UnityEngine;

namespace Scope
{
	public class AuthoringARCamera : MonoBehaviour
	{
		
	}
}
