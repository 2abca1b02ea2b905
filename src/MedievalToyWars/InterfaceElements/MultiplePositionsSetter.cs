/*
 * MultiplePositionsSetter moves a fixed set of objects into one of several named layouts.
 * ShinningCoin picks the shine sprite for a level's chapter, counting chapters from one.
 */
using System;
using peldador.NewToyWars.Levels.Identification;
using UnityEngine;

namespace peldador.MedievalToyWars.InterfaceElements
{
    /// <summary>_positions holds each group's positions, one an object, group after group.</summary>
    public class MultiplePositionsSetter : MonoBehaviour
    {
        [SerializeField]
        private string[] _groups;

        [SerializeField]
        private GameObject[] _objects;

        [SerializeField]
        private Vector3[] _positions;

        public void SetPositionsOfGroup(string groupName)
        {
            int group = Array.IndexOf(_groups, groupName);
            for (int i = 0; i < _objects.Length; i++)
            {
                // The position index is the group index times the object count plus the object
                // index: with 3 objects, group 1 uses entries 3 to 5. An unknown name gives -1,
                // and the index goes out of range.
                _objects[i].transform.localPosition = _positions[group * _objects.Length + i];
            }
        }
    }

    public class ShinningCoin : MonoBehaviour
    {
        /// <summary>Any level of the chapter.</summary>
        public LevelIdentification ChapterId
        {
            set { GetComponent<tk2dBaseSprite>().SetSprite("coin_shine_" + (value.ChapterId + 1)); }
        }
    }
}
