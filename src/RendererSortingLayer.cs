/*
 * An empty component that only requires a Renderer on its object.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class RendererSortingLayer : MonoBehaviour
{

}
