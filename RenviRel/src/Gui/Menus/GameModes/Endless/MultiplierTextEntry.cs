/*
 * Holds the two text fields of one multiplier line in the wave result.
 */
using UnityEngine;

namespace RenviRel.Gui.Menus.GameModes.Endless
{
    public class MultiplierTextEntry : MonoBehaviour
    {
        public TextMesh TextMultiplier;
        public TextMesh TextMultiplication;
    }
}
