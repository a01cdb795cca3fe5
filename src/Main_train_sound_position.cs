/*
 * Keeps this object parented to the first main-train wagon, re-attaching whenever the train's
 * reversed flag or mirrored train id differs from the values cached at the last attach.
 */
using UnityEngine;

public class Main_train_sound_position : MonoBehaviour
{
	private ObjectsGenerator objgen;
	private bool reversed;
	void Start()
	{
		objgen = GameObject.Find("objects").GetComponent<ObjectsGenerator>();
	}
	public void ForceUpdate()
	{
		Update();
	}
	public void ParentToWorld()
	{
		transform.parent = null;
		// Clearing the cached id makes the next Update see a mismatch and re-attach, unless the
		// train id is also -1.
		ID = -1;
	}
	void Update()
	{
		if(reversed != objgen.maintrain.reversed || ID != objgen.maintrain.freetrainMirror.train_id)
		{
			int i = objgen.maintrain.GetFirstMainTrainWagon();
			// With -1 the cached values stay unchanged, so the check retries every frame.
			if(i != -1)
			{
				transform.position = objgen.maintrain.wagon[i].position;
				transform.parent = objgen.maintrain.wagon[i].transform;
				reversed = objgen.maintrain.reversed;
				ID = objgen.maintrain.freetrainMirror.train_id;
			}
		}
	}
	int ID = -1;
}
