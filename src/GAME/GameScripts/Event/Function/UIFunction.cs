/*
 * An empty class deriving from FunctionRoot_Action that adds no members.
 */
using UnityEngine;

public class UIFunction : FunctionRoot_Action
{
}
