/*
 * Empty component with no behavior, listed under a custom Add Component menu path.
 */
using UnityEngine;


[AddComponentMenu("Miscellaneous/README Info Note")]
public class CommentInformationNote : MonoBehaviour
{
	
}
