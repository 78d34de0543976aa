/*
 * Contract with a single method, MarkCollect, taking and returning nothing.
 */
using UnityEngine;

public interface IMark
{
    void MarkCollect();
}
