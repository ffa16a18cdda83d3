/*
 * Component that only stores an unsigned Index and an integer Tag.
 */
using UnityEngine;

namespace UIExt
{
public class UITableviewCell : MonoBehaviour
{
	public uint Index{ set; get;}
	public int Tag{ set; get;}
}
}
