/*
 * Sets one blend shape weight, by index, on the assigned skinned mesh renderer.
 */
using System.Collections.Generic;
using UnityEngine;

public class BlendShapeBlender : MonoBehaviour 
{
	public SkinnedMeshRenderer Renderer;
	public List<int> OrdererdIndices;

    public void SetIndex(int index, float weightPct)
    {
        Renderer.SetBlendShapeWeight(index, weightPct);
    }
}
