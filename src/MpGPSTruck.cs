/*
 * Marks a minimap truck icon and holds the material that colours it.
 */
using UnityEngine;

public class MpGPSTruck : MonoBehaviour
{
	public Material my_mat;
}
