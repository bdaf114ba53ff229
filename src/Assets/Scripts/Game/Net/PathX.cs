/*
 * Declares a component type with no members, so attaching it adds no behaviour.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;

public class PathX : MonoBehaviour
{
}
