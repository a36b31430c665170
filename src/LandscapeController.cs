/*
 * Switches off groups of scene tree objects: bushes, both oak arrays, palms, or all three through
 * DisableAllTrees. Each call deactivates every GameObject in its arrays and clears a matching
 * flag. Nothing here turns the objects back on.
 */
using UnityEngine;

public class LandscapeController : MonoBehaviour {

    #region Variables
    [SerializeField]
    [Header("Trees")]
    private GameObject[] oak801s;

    [SerializeField]
    private GameObject[] bush400s;

    [SerializeField]
    private GameObject[] palms;

    [SerializeField]
    private GameObject[] oak300s;

    private bool _isTreesEnabled = true;
    private bool _isBushesEnabled = true;
    private bool _isOaksEnabled = true;
    private bool _isPalmsEnabled = true;
    #endregion

    #region Public Methods
    public void DisableBushes()
    {
        foreach (GameObject bushe in bush400s)
        {
            bushe.SetActive(false);
        }

        _isBushesEnabled = false;
    }

    /// <summary>
    /// Covers both oak arrays.
    /// </summary>
    public void DisableOaks()
    {
        foreach (GameObject oak in oak801s)
        {
            oak.SetActive(false);
        }

        foreach (GameObject oak in oak300s)
        {
            oak.SetActive(false);
        }

        _isOaksEnabled = false;
    }

    public void DisablePalms()
    {
        foreach (GameObject palm in palms)
        {
            palm.SetActive(false);
        }

        _isPalmsEnabled = false;
    }

    public void DisableAllTrees()
    {
        DisableBushes();
        DisableOaks();
        DisablePalms();

        _isTreesEnabled = false;
    }
    #endregion
}
