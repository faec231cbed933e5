/*
 * Keeps a static first-in, first-out queue of input-blocking layers. Every instance enqueues
 * itself on Awake. Show instantiates a prefab from Resources, "BlockLayer2" by default, under the
 * object named "Canvas". Remove destroys the oldest one still alive.
 */
using UnityEngine;
using System.Collections.Generic;

public class BlockLayer : MonoBehaviour
{
	public static Queue<BlockLayer> blocks = new Queue<BlockLayer>();

	private void Awake ()
	{
		blocks.Enqueue (this);
	}

	public static void Show (string name = "BlockLayer2")
	{
		GameObject block = Instantiate<BlockLayer>(Resources.Load<BlockLayer>(name)).gameObject;
		block.transform.SetParent (GameObject.Find ("Canvas").transform);
		block.transform.localPosition = Vector3.zero;
        block.transform.localScale = Vector3.one;
    }

	/// <summary>
	/// Does nothing when no live block remains. A positive delay postpones destruction by that many
	/// seconds.
	/// </summary>
	public static void Remove (float delay = 0)
	{
		// Blocks already destroyed (by a scene load or elsewhere) leave the queue first.
		while (blocks.Count > 0 && blocks.Peek () == null) {
			blocks.Dequeue ();
		}
		if (blocks.Count > 0) {
			BlockLayer block = blocks.Dequeue ();
			if (delay > 0) {
				Destroy (block.gameObject, delay);
			} else {
				if (block != null) {
					Destroy (block.gameObject);
				}
			}
		}
	}
}
