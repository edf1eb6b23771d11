/*
 * Pools inactive particle effect objects by type: InitEffect fills the pools from three prefabs,
 * GetEffect takes from a pool or instantiates when it is empty, and ReturnEffect deactivates an
 * object and stores it again. Each Effect component records its type and plays its children's
 * particle systems, optionally handing itself back after the longest one finishes. InitEffect must
 * run before the others, which only use types already in the dictionary.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Effect : MonoBehaviour
{
    /// <summary>
    /// Set by EffectManager when the object is created; ReturnEffect reads it to pick the pool
    /// list.
    /// </summary>
    [SerializeField]
    EffectManager.EffectType effectType;

    // Use this for initialization
    void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    public EffectManager.EffectType GetEffectType()
    {
        return effectType;
    }

    public void SetEffectType(EffectManager.EffectType type)
    {
        effectType = type;
    }

    /// <summary>
    /// Plays the ParticleSystem on each direct child, skipping the root and deeper descendants.
    /// With returnAuto set, it pools the object after the longest child duration: children of 0.5
    /// s and 1.2 s return it after 1.2 s.
    /// </summary>
    public void StartPlay(bool returnAuto)
    {
        float duration = 0;

        for (int i = 0; i < this.transform.childCount; i++)
        {
            ParticleSystem ps = this.transform.GetChild(i).GetComponent<ParticleSystem>();

            if (ps != null)
            {
                ps.Play();

                if (duration < ps.duration)
                {
                   duration = ps.duration;
                }
            }
        }

        // If no direct child has a ParticleSystem, duration stays 0 and no automatic return is
        // scheduled, even with returnAuto set.
        if (duration > 0 && returnAuto)
        {
            StartCoroutine(WaitReturn(duration));
        }
    }

    IEnumerator WaitReturn(float time)
    {
        yield return new WaitForSeconds(time);
        // Goes through the singleton, which deactivates this object and appends it to the list for
        // its recorded type.
        EffectManager.instance.ReturnEffect(this.gameObject);
    }
}

public class EffectManager : MonoBehaviourSingleton<EffectManager>
{
    Dictionary<EffectType, List<GameObject>> EffectPool = new Dictionary<EffectType, List<GameObject>>();

    public enum EffectType
    {
        Landing = 0,
        Die,
        Combo,
    }

    [SerializeField]
    GameObject LandingObject;

    [SerializeField]
    GameObject DieObject;

    [SerializeField]
    GameObject ComboObject;

    // Use this for initialization
    void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    /// <summary>
    /// Builds five Landing, one Die and two Combo instances, each deactivated and tagged with its
    /// type; a second call adds that many again to the existing lists.
    /// </summary>
    public void InitEffect()
    {
        for (int i = 0; i < 5; i++)
        {
            GameObject newObject = Instantiate(LandingObject);
            newObject.GetComponent<Effect>().SetEffectType(EffectType.Landing);
            newObject.SetActive(false);

            if (EffectPool.ContainsKey(EffectType.Landing))
            {
                EffectPool[EffectType.Landing].Add(newObject);
            }
            else
            {
                List<GameObject> newList = new List<GameObject>();
                newList.Add(newObject);

                EffectPool.Add(EffectType.Landing, newList);
            }
        }

        for (int i = 0; i < 1; i++)
        {
            GameObject newObject = Instantiate(DieObject);
            newObject.GetComponent<Effect>().SetEffectType(EffectType.Die);
            newObject.SetActive(false);

            if (EffectPool.ContainsKey(EffectType.Die))
            {
                EffectPool[EffectType.Die].Add(newObject);
            }
            else
            {
                List<GameObject> newList = new List<GameObject>();
                newList.Add(newObject);

                EffectPool.Add(EffectType.Die, newList);
            }
        }

        for (int i = 0; i < 2; i++)
        {
            GameObject newObject = Instantiate(ComboObject);
            newObject.GetComponent<Effect>().SetEffectType(EffectType.Combo);
            newObject.SetActive(false);

            if (EffectPool.ContainsKey(EffectType.Combo))
            {
                EffectPool[EffectType.Combo].Add(newObject);
            }
            else
            {
                List<GameObject> newList = new List<GameObject>();
                newList.Add(newObject);

                EffectPool.Add(EffectType.Combo, newList);
            }
        }
    }
    
    /// <summary>
    /// Returns null for a type with no dictionary key, which is the case until InitEffect has added
    /// an instance of it.
    /// </summary>
    public GameObject GetEffect(EffectType type)
    {
        if (EffectPool.ContainsKey(type))
        {
            GameObject newObject = null;

            // An empty pool gives a new instance that is not tracked until it comes back through
            // ReturnEffect.
            if (EffectPool[type].Count == 0)
            {
                if (type == EffectType.Landing)
                {
                    newObject = Instantiate(LandingObject);
                    newObject.GetComponent<Effect>().SetEffectType(type);
                }
                else if (type == EffectType.Die)
                {
                    newObject = Instantiate(DieObject);
                    newObject.GetComponent<Effect>().SetEffectType(type);
                }
                else if (type == EffectType.Combo)
                {
                    newObject = Instantiate(ComboObject);
                    newObject.GetComponent<Effect>().SetEffectType(type);
                }
            }
            else
            {
                // Takes from the front while ReturnEffect appends at the back, so the longest-idle
                // object is reused first.
                newObject = EffectPool[type][0];
                EffectPool[type].RemoveAt(0);

                // Pooled objects were deactivated when stored, so they are reactivated here; fresh
                // instances keep the prefab's active state.
                newObject.SetActive(true);
            }

            return newObject;
        }
        else
        {
            return null;
        }
    }

    public void ReturnEffect(GameObject effect)
    {
        EffectType effectType = effect.GetComponent<Effect>().GetEffectType();

        effect.SetActive(false);

        // An object whose type has no key is still deactivated but is not stored anywhere.
        if (EffectPool.ContainsKey(effectType))
        {
            EffectPool[effectType].Add(effect);
        }
    }
}
