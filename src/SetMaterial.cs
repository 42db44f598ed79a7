/*
 * Edits the materials of this object's renderer: it overwrites one slot from a given material,
 * appends or drops the last slot, and passes materials to a ChangeMaterial component by index.
 */
using UnityEngine;

public class SetMaterial : MonoBehaviour {

        public void SetNewMaterial(int element, Material mat) {

                // Slots outside 0..Length-1 are ignored.
                if (element >= 0 && element < renderer.materials.Length) {
                        renderer.materials [element].shader = mat.shader;
                        renderer.materials[element].CopyPropertiesFromMaterial(mat);
                }

        }


	

        public void AddNewMaterialToEnd(Material mat) {

                // The array is rebuilt one slot longer because a renderer's material list is
                // replaced as a whole, not grown in place.
                Material[] mats = new Material[renderer.materials.Length +1];

                 for (int n = 0; n < renderer.materials.Length; n++) {
                        // Each existing slot is copied into a new Material, so the new array holds
                        // its own instances.
                        mats[n] = new Material(renderer.materials[n]);
                        mats[n].shader = renderer.materials[n].shader;
                        mats[n].CopyPropertiesFromMaterial(renderer.materials[n]);
                 }

                mats [renderer.materials.Length] = new Material (mat);

                renderer.materials = mats;

                renderer.materials [renderer.materials.Length - 1].shader = mat.shader;
                renderer.materials[renderer.materials.Length-1].CopyPropertiesFromMaterial(mat);

        }

        public void RemoveLastMaterial() {

                // A renderer keeps at least one material; with one or none, this returns.
                if (renderer.materials.Length < 2)
                        return;

                Material[] mats = new Material[renderer.materials.Length -1];

                for (int n = 0; n < renderer.materials.Length-1; n++) {
                        mats[n] = new Material(renderer.materials[n]);
                        mats[n].shader = renderer.materials[n].shader;
                        mats[n].CopyPropertiesFromMaterial(renderer.materials[n]);
                }

                renderer.materials = mats;


        }


        /// <summary>
        /// Indices 0–6 pick which ChangeMaterial field receives mat. Any other index, or no
        /// ChangeMaterial on this object, changes nothing.
        /// </summary>
        public void SetMaterialToChangeMaterial(int element, Material mat) {

                ChangeMaterial cm = this.GetComponent(typeof(ChangeMaterial)) as ChangeMaterial;

                if (cm != null) {

			if (element == 0) cm.mat_rotate = mat;
			if (element == 1) cm.mat_acceleration_l2r = mat;
			if (element == 2) cm.mat_acceleration_r2l = mat;
			if (element == 3) cm.mat_rotate_liquid = mat;
			if (element == 4) cm.mat_acceleration_l2r_liquid = mat;
			if (element == 5) cm.mat_acceleration_r2l_liquid = mat;
			if (element == 6) cm.mat_rotate_liquid_2 = mat;

                }
        }


        public Renderer GetRenderer() {
                return renderer;
        }


}
