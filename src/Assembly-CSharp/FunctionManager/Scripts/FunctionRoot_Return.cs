/*
 * An empty class: it declares no members and holds no state.
 */
using UnityEngine;

public class FunctionRoot_Return
{
    
}
