/*
 * Every few seconds, enables the living destructible objects near the player and disables the
 * rest. The objects are collected once at Start. Each one reports its destruction through a
 * listener, which removes it from the list.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Managers
{
    public class ObjectsManager : MonoBehaviour
    {
        [SerializeField] float
            activateDistance = 100.0f,
            checkDistanceDelay = 2.0f;

        Transform playerTransform;
        float nextCheckTime;
        List<DestructableObject> objects;

        void Start()
        {
            playerTransform = GameObject.FindGameObjectWithTag("Player").transform;
            // FindObjectsOfType skips inactive objects, so only those active at Start are managed.
            objects = FindObjectsOfType<DestructableObject>().ToList();

            foreach (DestructableObject obj in objects) obj.AddDestroyedListener(OnObjectDestroyed);
        }

        void Update()
        {
            // nextCheckTime starts at 0, so the first check runs almost at once and then repeats
            // every checkDistanceDelay seconds.
            if (nextCheckTime < Time.time)
            {
                nextCheckTime = Time.time + checkDistanceDelay;

                foreach (DestructableObject obj in objects)
                {
                    // Dead objects keep whatever active state they have.
                    if (obj.IsDead) continue;

                    // Squared distances avoid a square root: with a distance of 100, an object
                    // counts as near below 10000.
                    obj.gameObject.SetActive(Vector3.SqrMagnitude(playerTransform.position - obj.transform.position) < activateDistance * activateDistance);
                }
            }
        }

        void OnObjectDestroyed(DestructableObject obj)
        {
            objects.Remove(obj);
        }
    }
}
