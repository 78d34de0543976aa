/*
 * Draws a centred row of level sprites, filled for reached levels and dimmed for the rest.
 * SetMaxLevel sets how many are shown and lays them out; SetLevel only restyles sprites that
 * already exist, so it needs a prior SetMaxLevel.
 */
using System.Collections.Generic;
using UnityEngine;

public class CStartLevel : MonoBehaviour
{
    public UIWidget m_LevelSpriteWidget;

    [HideInInspector]
    public UIAtlas m_Atlas;

    [HideInInspector]
    public string m_DisabledSprite;

    [HideInInspector]
    public string m_Sprite;

    public int m_SpriteWidth;

    public int m_SpriteHeight;

    private int m_Level;

    private List<UISprite> m_LevelObject = new List<UISprite>();

    public void Awake()
    {
    }

    /// <summary>
    /// The first Level sprites use m_Sprite and the rest m_DisabledSprite. A Level above the sprite
    /// count simply fills all of them.
    /// </summary>
    public void SetLevel(int Level)
    {
        this.m_Level = Level;
        for (int i = 0; i < this.m_LevelObject.Count; i++)
        {
            if (i < this.m_Level)
            {
                this.m_LevelObject[i].spriteName = this.m_Sprite;
            }
            else
            {
                this.m_LevelObject[i].spriteName = this.m_DisabledSprite;
            }
        }
    }

    /// <summary>
    /// Sprites are only ever added: lowering Count hides the extras and keeps them for reuse. Each
    /// one has a left pivot and sits at x = m_SpriteWidth * index.
    /// </summary>
    public void SetMaxLevel(int Count)
    {
        int num = Count - this.m_LevelObject.Count;
        if (num > 0)
        {
            for (int i = 0; i < num; i++)
            {
                UISprite uISprite = NGUITools.AddSprite(this.m_LevelSpriteWidget.gameObject, this.m_Atlas, this.m_DisabledSprite, this.m_LevelSpriteWidget.depth);
                uISprite.width = this.m_SpriteWidth;
                uISprite.height = this.m_SpriteHeight;
                this.m_LevelObject.Add(uISprite);
            }
        }
        for (int j = 0; j < this.m_LevelObject.Count; j++)
        {
            if (j < Count)
            {
                if (!this.m_LevelObject[j].gameObject.activeSelf)
                {
                    this.m_LevelObject[j].gameObject.SetActive(true);
                }
                this.m_LevelObject[j].pivot = UIWidget.Pivot.Left;
                this.m_LevelObject[j].transform.localPosition = new Vector3((float)(this.m_SpriteWidth * j), 0f, 0f);
            }
            else if (this.m_LevelObject[j].gameObject.activeSelf)
            {
                this.m_LevelObject[j].gameObject.SetActive(false);
            }
        }
        // Moves the container left by half the row width to centre the row, using integer
        // division. Example: width 20 and Count 5 place sprites at 0, 20, 40, 60, 80 with the
        // container at -50. Width 15 and Count 3 give 45 / 2 = 22, so the container sits at -22.
        float x = (float)(this.m_SpriteWidth * Count / 2) * -1f;
        this.m_LevelSpriteWidget.pivot = UIWidget.Pivot.TopLeft;
        this.m_LevelSpriteWidget.transform.localPosition = new Vector3(x, 0f, 0f);
    }
}
