// Replacement for NGUI's UIGrid and UITable (global namespace, as NGUI's): Reposition sorts the children by name
// (ordinal, as NGUI's alphabetic grid) and lays them out in cells of cellHeight, one column going down.
// Children waiting for Destroy are left out.
using System;
using System.Linq;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200f;
    public float cellHeight = 200f;

    public void Reposition()
    {
        var children = Enumerable.Range(0, transform.childCount).Select(i => transform.GetChild(i))
            .Where(t => !t.gameObject.destroyQueued).OrderBy(t => t.name, StringComparer.Ordinal).ToList();
        for (int i = 0; i < children.Count; i++)
            children[i].localPosition = new Vector3(0f, -cellHeight * i, children[i].localPosition.z);
    }
}

public class UITable : MonoBehaviour
{
}
