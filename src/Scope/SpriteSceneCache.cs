/*
 * Stores sprites in the scene as hidden child GameObjects, each with a disabled SpriteRenderer,
 * and indexes them by path name in a serializable dictionary. Instance finds or creates the cache
 * object. OnEnable rebuilds the index from the children, so sprites saved with the scene can be
 * looked up by name again. AddSprite either swaps the sprite on an existing child or creates a new
 * child, and GetSprite and GetAllSprites read the sprites back from the renderers.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Scope
{
    [System.Serializable]
    class SpriteDictionary : SerializableDictionary<string, GameObject> { }

    /// <summary>
    /// Quick lookup utility for sprites inside a scene. The presence of this object
    /// will indiciate that any associated sprites are present.
    /// </summary>
    public class SpriteSceneCache : MonoBehaviour
    {
        [SerializeField]
        SpriteDictionary sprites = new SpriteDictionary();
        
        public const string Name = "SpriteSceneCache";

        static SpriteSceneCache instance;
        public static SpriteSceneCache Instance {
            get {
                if (instance == null) {
                    // With no cache in the scene, a new hidden one is created, so callers always
                    // get a cache object back.
                    instance = FindObjectOfType<SpriteSceneCache>();
                    if (instance == null) {
                        instance = new GameObject(Name).AddComponent<SpriteSceneCache>();
                        instance.gameObject.hideFlags = HideFlags.HideInHierarchy;
                    }
                }
                    
                return instance;
            }
        }

        void OnEnable()
        {
            instance = this;
            AddAllChildren();
        }

        public void AddSprite(Sprite newSprite, string path)
        {
            // Blank or whitespace-only paths are ignored, so no child is created with an empty
            // name.
            if (path.Trim() == "") { return; }
            
            if (sprites.ContainsKey(path)) {
                sprites[path].GetComponent<SpriteRenderer>().sprite = newSprite;
            } else {
                // Cleanup any duplicate objects that may have occurred when the scene
                // was deserialized (deleting and undoing)
                var oldObj = transform.Find(path);
                // A child with this name that is not in the index is destroyed first, so the name
                // stays unique among the children.
                if (oldObj != null) { DestroyImmediate(oldObj.gameObject); }
                
                var obj = new GameObject(path);
                var renderer = obj.AddComponent<SpriteRenderer>();
                // The renderer is disabled so the sprite is kept in the scene without being drawn.
                renderer.enabled = false;
                renderer.sprite = newSprite;
                obj.hideFlags = HideFlags.HideInHierarchy;
                obj.transform.SetParent(transform, false);

                sprites[path] = obj;
            }
        }

        void AddAllChildren() {
            foreach (Transform child in transform) {
                // Child names become keys, so a later child with the same name replaces an earlier
                // one in the index.
                sprites[child.gameObject.name] = child.gameObject;
            }
        }

        public Sprite GetSprite(string path)
        {
            GameObject obj;
            if (path != null && sprites.TryGetValue(path, out obj))
            {
                return obj.GetComponent<SpriteRenderer>().sprite;
            }
            else
            {
                return null;
            }
        }

        public IEnumerable<KeyValuePair<string, Sprite>> GetAllSprites()
        {
            return sprites.Select(kvp =>
                new KeyValuePair<string, Sprite>(kvp.Key, kvp.Value.GetComponent<SpriteRenderer>().sprite)
            );
        }
    }
}
