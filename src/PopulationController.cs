/*
 * Every 3 seconds, shows only the population group whose center is nearest the player car, and
 * only when it is within 300 units; all other groups are hidden. On low graphics quality the loop
 * never starts and EnablePopulation is ignored. DisablePopulation hides every group and makes the
 * loop check each frame until EnablePopulation sets the flag again.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PopulationController : MonoBehaviour
{
	[SerializeField] private Population[] _populations;
    private bool _isDiabledBecauseOfQuality;
    private bool _isEnable= true;

	public void DisablePopulation()
	{
        if (!_isEnable) { return; }
		foreach(Population population in _populations)
		{
			population.People.SetActive(false);
		}
        _isEnable = false;
    }
    
	public void EnablePopulation()
	{
        if (_isDiabledBecauseOfQuality) { return; }
        _isEnable = true;
    }
    
	private void Start()
	{
        if(Singleton<Game>.Instance.PlayerData.GraphicsQuality == GraphicsQuality.LOW)
        {
            _isDiabledBecauseOfQuality = true;
            return;
        }
        StartCoroutine(updatePopuplations());
    }
    
	private void OnDisable()
	{
        StopAllCoroutines();
    }

    private IEnumerator updatePopuplations()
    {
        WaitForSeconds wfs = new WaitForSeconds(3);
        while (true)
        {
            // While disabled, the loop waits one frame and checks again.
            if (!_isEnable)
            {
                yield return null;
                continue;
            }

            // Sorting by squared distance gives the same order as by distance without square
            // roots.
            Population[] sortedPopulations = _populations.OrderBy(t => (Singleton<GameController>.Instance.PlayerController.CarPosition - t.Center.position).sqrMagnitude).ToArray();
            if (Vector3.Distance(sortedPopulations[0].Center.position, Singleton<GameController>.Instance.PlayerController.CarPosition) <= 300)
            {
                sortedPopulations[0].People.SetActive(true);
            }
            else
            {
                sortedPopulations[0].People.SetActive(false);
            }

            for (int i = 1; i < sortedPopulations.Length; i++)
            {
                sortedPopulations[i].People.SetActive(false);
            }
            yield return wfs;
        }
    }
}
