/*
 * Tests whether a world point, given by its x and z, lies inside a box around the hero whose
 * extents depend on the current camera view option. Each method centres the box on the hero's move
 * position, or on the origin when there is no hero, and the three differ in box size.
 * ContainsFromSkill may recentre on the camera target instead. For an unknown view index all
 * bounds stay 0, so only the point (0, 0) passes.
 */
using System;
using UnityEngine;

public struct PCRect
{
    public float L;
    public float R;
    public float T;
    public float B;

    /// <summary>
    /// Load area example: in Front view with the hero at x 100, z 50, the box spans x 87 to 113 and
    /// z 41 to 70. It reaches further along +z than behind.
    /// </summary>
    public bool ContainsFromLoadArea(float x, float z)
    {
        Vector3 vector;
        if (Global.HERO == null)
        {
            vector = Vector3.zero;
        }
        else
        {
            vector = Global.HERO.Unit.GetMoveWorldPos();
        }
        float num = 0f;
        float num2 = 0f;
        float num3 = 0f;
        float num4 = 0f;
        switch ((ECameraViewType)Global.GameMgr.m_Option.CameraViewIndex)
        {
            case ECameraViewType.Front:
                num = vector.x - 13f;
                num2 = vector.x + 13f;
                num3 = vector.z + 20f;
                num4 = vector.z - 9f;
                break;
            case ECameraViewType.Long:
                num = vector.x - 17f;
                num2 = vector.x + 17f;
                num3 = vector.z + 24f;
                num4 = vector.z - 5f;
                break;
            case ECameraViewType.Front_Long:
                num = vector.x - 17f;
                num2 = vector.x + 17f;
                num3 = vector.z + 55f;
                num4 = vector.z - 12f;
                break;
            case ECameraViewType.Short:
                num = vector.x - 13f;
                num2 = vector.x + 13f;
                num3 = vector.z + 20f;
                num4 = vector.z - 9f;
                break;
            default:
                Debug.LogWarning("Out of Range cviewidx");
                break;
        }
        // Bounds are inclusive, so a point exactly on an edge counts as inside.
        return num <= x && x <= num2 && num4 <= z && z <= num3;
    }

    public bool ContainsFromSkill(float x, float z)
    {
        Vector3 vector;
        if (Global.HERO == null)
        {
            vector = Vector3.zero;
        }
        else
        {
            vector = Global.HERO.Unit.GetMoveWorldPos();
        }
        // When the hero is in player view and the camera has a target, the box follows the camera
        // target instead of the hero.
        if (Global.HERO != null && Global.CurrentCamera != null && Global.HERO.ObjectState.IsPlayerView && Global.CurrentCamera.Target != null)
        {
            vector = Global.CurrentCamera.Target.position;
        }
        float num = 0f;
        float num2 = 0f;
        float num3 = 0f;
        float num4 = 0f;
        // Skill boxes are wider than load-area ones. In Long view at centre (0, 0), the box covers
        // x -20 to 20 and z -16 to 27.
        switch ((ECameraViewType)Global.GameMgr.m_Option.CameraViewIndex)
        {
            case ECameraViewType.Front:
                num = vector.x - 20f;
                num2 = vector.x + 20f;
                num3 = vector.z + 35f;
                num4 = vector.z - 9f;
                break;
            case ECameraViewType.Long:
                num = vector.x - 20f;
                num2 = vector.x + 20f;
                num3 = vector.z + 27f;
                num4 = vector.z - 16f;
                break;
            case ECameraViewType.Front_Long:
                num = vector.x - 24f;
                num2 = vector.x + 24f;
                num3 = vector.z + 55f;
                num4 = vector.z - 16f;
                break;
            case ECameraViewType.Short:
                num = vector.x - 16f;
                num2 = vector.x + 16f;
                num3 = vector.z + 27f;
                num4 = vector.z - 16f;
                break;
            default:
                Debug.LogWarning("Out of Range c view index");
                break;
        }
        return num <= x && x <= num2 && num4 <= z && z <= num3;
    }

    public bool ContainsFromUnit(float x, float z)
    {
        Vector3 vector;
        if (Global.HERO == null)
        {
            vector = Vector3.zero;
        }
        else
        {
            // A hero without a unit accepts every point instead of testing against the origin.
            if (Global.HERO.Unit == null)
            {
                return true;
            }

            vector = Global.HERO.Unit.GetMoveWorldPos();
        }

        float num, num2, num3, num4;
        var cameraView = (ECameraViewType)Global.GameMgr.m_Option.CameraViewIndex;
        // Long and Short use a square reaching 35 each way. Both Front views stretch to 55 along
        // +z, so at centre (10, 10) Front covers z -25 to 65.
        switch (cameraView)
        {
            case ECameraViewType.Long:
            case ECameraViewType.Short:
                {
                    num = vector.x - 35f;
                    num2 = vector.x + 35f;
                    num3 = vector.z + 35f;
                    num4 = vector.z - 35f;
                    break;
                }
            case ECameraViewType.Front:
            case ECameraViewType.Front_Long:
                {
                    num = vector.x - 35f;
                    num2 = vector.x + 35f;
                    num3 = vector.z + 55f;
                    num4 = vector.z - 35f;
                    break;
                }
            default:
                {
                    Debug.LogWarning("Out of Range cc view idx");
                    num = num2 = num3 = num4 = 0f;
                    break;
                }
        }
        return num <= x && x <= num2 && num4 <= z && z <= num3;
    }
}
