/*
 * Serializable holder for a name, an ingredient unit and an amount that defaults to 1.
 */
using UnityEngine;

    [System.Serializable]
    public class TestProperty
    {
        private string name;
        private IngredientUnit unit;
        private int amount = 1;
    }
