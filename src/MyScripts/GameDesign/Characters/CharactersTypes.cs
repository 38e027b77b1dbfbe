/*
 * Inspector-serializable data for characters: sets of face textures, timed route entries for NPCs,
 * and a snapshot of terrain size, position, alphamap dimensions and splatmap values. These structs
 * hold fields only and carry no logic.
 */
using UnityEngine;

namespace MyScripts.GameDesign.Characters
{
    [System.Serializable]
    public struct FaceType
    {
        /// <summary>
        /// FaceTextureOrder runs from Normal at 0 to Angry at 4, so an array in that order holds
        /// five textures; None is 99 and has no slot.
        /// </summary>
        [Tooltip("Order should be the same for all (check enum FaceTextureOrder)")] public Texture[] FaceTextures;
    }

    [System.Serializable]
    public struct NpcRoutesData
    {
        [Tooltip("Destination name of the Transform for this route. It will look for the gameObject transform name.")] 
        public string destination;
        /// <summary>
        /// Range limits only the Inspector slider, so code can still assign hours outside 0 to 24.
        /// </summary>
        [Tooltip("What time should this route be triggered.")] [Range(0, 24)] public float dayHourToTrigger;
        [Tooltip("Set this route time is to work.")] public bool setWorking;
        [Tooltip("Set this route time to go to sleep.")] public bool setGoToSleep;
    }

    [System.Serializable]
    public struct TerrainInfoData
    {
        public TerrainData mTerrainData;
        public int alphamapWidth;
        public int alphamapHeight;
        public float[,,] mSplatmapData;
        public int mNumTextures;
        public Vector3 size;
        public Vector3 position;
    }
}
