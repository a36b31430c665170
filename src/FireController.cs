/*
 * Spawns large fire effects from one prefab and keeps every instance so RemoveAllLargeFires can
 * destroy them together. A nonzero scale multiplies the new fire's size at the end of the current
 * frame; zero leaves the prefab's size.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FireController : MonoBehaviour
{
    [SerializeField] GameObject _largeFire;

    List<GameObject> _largeFires = new List<GameObject>();

    public void CreateLargeFireOnPosition(Vector3 position, float scale = 0f)
    {
        var largeFire = Instantiate(_largeFire, position, Quaternion.identity);
        _largeFires.Add(largeFire);

        if (scale != 0f)
        {
            StartCoroutine(ScaleAfterThisFrame(largeFire, scale));
        }
    }

    public void RemoveAllLargeFires()
    {
        if (_largeFires.Count == 0)
            return;

        foreach(var largeFire in _largeFires)
        {
            Destroy(largeFire);
        }

        _largeFires.Clear();
    }

    IEnumerator ScaleAfterThisFrame(GameObject gameObject, float scale)
    {
        yield return new WaitForEndOfFrame();

        // Multiplies the existing scale, so 2 doubles the prefab's size.
        gameObject.transform.localScale *= scale;
    }
}
