/*
 * Serializable pairing of a people object with the center used for distance checks.
 */
using UnityEngine;
using System;

[Serializable]
public class Population
{
    public GameObject People;
    public Transform Center;
}
