/*
 * Empty MonoBehaviour whose only role is marking a GameObject with this component type.
 */
using UnityEngine;

public class RearViewCanvas : MonoBehaviour
{
    
}
