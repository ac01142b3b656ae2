/*
 * Shifts each cloud layer sideways by how far the camera moved along z since the last frame, and
 * turns a layer's two images on or off by how far ahead of the camera the layer lies. Awake stores
 * the starting camera z, and each Update moves every layer and then records the new z.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Class representing a visual feature of the game space.
/// </summary>
public class CloudParallax : MonoBehaviour
{
    [SerializeField] private List<LayerInfo> layers;
    [SerializeField] private Transform cameraTransform;
    private float lastCameraZPosition;

    private void Awake()
    {
        lastCameraZPosition = cameraTransform.position.z;
    }

    //parallax effect
    private void Update()
    {
        for (var i = 0; i < layers.Count; i++)
        {
            // The half width is taken off here and added back below, so x only changes by the z
            // step times (1 - distanceCoefficient): a step of 2 with coefficient 0.25 moves the
            // layer 1.5.
            var leftSide = layers[i].cloudLayer.position.x - layers[i].width / 2 +
                           (cameraTransform.position.z - lastCameraZPosition) *
                           (1 - layers[i].distanceCoefficient);
            layers[i].cloudLayer.position = new Vector3(leftSide + layers[i].width / 2,
                layers[i].cloudLayer.position.y,
                layers[i].cloudLayer.position.z);

            // The invisible flag makes each switch happen only when the gap crosses the threshold,
            // and a gap exactly equal to it changes nothing.
            if (layers[i].cloudLayer.position.z - cameraTransform.position.z <
                cameraTransform.GetComponent<Camera>().fieldOfView + layers[i].width && layers[i].invisible)
            {
                layers[i].invisible = false;
                layers[i].image1.gameObject.SetActive(true);
                layers[i].image2.gameObject.SetActive(true);
            }
            else if (layers[i].cloudLayer.position.z - cameraTransform.position.z >
                     cameraTransform.GetComponent<Camera>().fieldOfView + layers[i].width && !layers[i].invisible)
            {
                layers[i].invisible = true;
                layers[i].image1.gameObject.SetActive(false);
                layers[i].image2.gameObject.SetActive(false);
            }
        }

        lastCameraZPosition = cameraTransform.position.z;
    }
}
