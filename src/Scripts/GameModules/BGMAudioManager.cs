/*
 * Keeps one BGMAudioManager across scene loads: the first instance is stored in the static field
 * and marked DontDestroyOnLoad, and any later duplicate destroys its own GameObject.
 */
using UnityEngine;

public class BGMAudioManager : MonoBehaviour
    {
        public static BGMAudioManager instance;

        void Awake()
            {
                if(instance != null && instance !=this)
                    {
                        Destroy(this.gameObject);
                        return;
                    }
                instance = this;
                DontDestroyOnLoad(this.gameObject);
            }

        void Start()
        {
        }

        void Update()
        {
        }
    }
