/*
 * Editor tool that re-dresses a 3D character model. It finds the right and left equip attach
 * points under tr3d and clears what hangs under each. It then instantiates the chosen equipment
 * prefab at each point with a zeroed local pose and assigns anicon to the model's Animator.
 */
using UnityEngine;
using Sirenix.OdinInspector;


public class CharacterCustomize : MonoBehaviour
{
	public enum Armor
	{
		None,
		Body,
		BodyAndHead,
	}

	[SerializeField]
	[ReadOnly]
	Transform tr;
	[SerializeField]
	RuntimeAnimatorController anicon;
	[SerializeField]
	Transform tr3d;
	[SerializeField]
	Transform equipR;
	[SerializeField]
	Transform equipL;

	[SerializeField]
	[FoldoutGroup("Armor")]
	Armor armor;
	[SerializeField]
	[FoldoutGroup("Armor")]
	Material mat;
	[SerializeField]
	[FoldoutGroup("Armor")]
	Texture[] texs;
	[SerializeField]
	[FoldoutGroup("Armor")]
	Creature.Armor[] armors;

	[SerializeField]
	[FoldoutGroup("Folded")]
	[ReadOnly]
	Transform equipRootR;
	[SerializeField]
	[FoldoutGroup("Folded")]
	[ReadOnly]
	Transform equipRootL;

	[SerializeField]
	[FoldoutGroup("Folded")]
	[ReadOnly]
	Transform insTr3d;
	[SerializeField]
	[FoldoutGroup("Folded")]
	[ReadOnly]
	Transform insEquipR;
	[SerializeField]
	[FoldoutGroup("Folded")]
	[ReadOnly]
	Transform insEquipL;

	/// <summary>
	/// Runs from an Odin inspector button, so it edits scene objects outside play mode;
	/// DestroyImmediate is used because Destroy is deferred.
	/// </summary>
	[Button(ButtonSizes.Small)]
	void Customize()
	{
		// This is tr3d itself, not a copy, so the searches and edits below change the serialized
		// model directly.
		insTr3d = tr3d;
		equipRootR = JMethod.Search(insTr3d, "equip_r");
		equipRootL = JMethod.Search(insTr3d, "equip_l");
		// Only a side with a prefab assigned is rebuilt; a side left null keeps its current
		// equipment.
		if(equipR != null)
		{
			// GetComponentsInChildren includes the root itself and inactive-excluded descendants,
			// so the root is skipped to keep the attach point, and so is a descendant already
			// destroyed with its parent.
			Transform[] trs = equipRootR.GetComponentsInChildren<Transform>();
			for(int i=0; i<trs.Length; i++)
			{
				if(trs[i] && trs[i] != equipRootR)
				{
					GameObject.DestroyImmediate(trs[i].gameObject);
				}
			}
			// Instantiate makes a root-level copy, and SetParent keeps its world pose by default,
			// so the local position and rotation are reset to snap it onto the attach point.
			insEquipR = GameObject.Instantiate(equipR);
			insEquipR.SetParent(equipRootR);
			insEquipR.localPosition = Vector3.zero;
			insEquipR.localRotation = Quaternion.identity;
		}
		if(equipL != null)
		{
			Transform[] trs = equipRootL.GetComponentsInChildren<Transform>();
			for(int i=0; i<trs.Length; i++)
			{
				if(trs[i] && trs[i] != equipRootL)
				{
					GameObject.DestroyImmediate(trs[i].gameObject);
				}
			}
			insEquipL = GameObject.Instantiate(equipL);
			insEquipL.SetParent(equipRootL);
			insEquipL.localPosition = Vector3.zero;
			insEquipL.localRotation = Quaternion.identity;
		}
		// Needs an Animator on tr3d itself; otherwise GetComponent returns null and this
		// assignment throws.
		insTr3d.GetComponent<Animator>().runtimeAnimatorController = anicon;
	}
}
