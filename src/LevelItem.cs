/*
 * Level button on the world map that shows a level's number, colour and earned stars. It can also
 * act as an episode gate with a ground block, a star-requirement sign and a reward chest.
 * UpdateItem must run first, because SetEpisodeGate reads the theme it stores. The chest is taken
 * from the pool when needed and returned once its reward is claimed. Clicks forward this item, its
 * theme and its level to the world scene handler.
 */
using PriveLio;
using PriveLio.Diagnostics;
using UnityEngine;

public class LevelItem : BMRecycler
{
    public tk2dSprite background;
    public tk2dTextMesh number;
    public tk2dSprite[] stars;
    public GameObject emptyStars;
    
    public static System.Action<LevelItem, Data.Theme, Data.Level> onClickLevel; // 레벨항목 눌렸을때
    
    // 아래는 에피소드 게이트
    public tk2dSprite ground;
    public tk2dSprite sign;
    public tk2dTextMesh signNumber;

    public float splinePos;
    public JewelBox jewelBox;
    public BoxCollider boxCollider;

    Data.Theme theme;
    public Data.Level level;

    string[] bgColors = new string[]{"red", "yellow", "green", "blue", "magenta", "orange", "penguin", "purple", "yeti"};

    public void UpdateItem(Data.Theme _theme, Data.Level _level)
    {
        Debugger.Assert(_theme != null);
        Debugger.Assert(_level != null);

        theme = _theme;
        level = _level;
        
        if(level.Opened && level.record.Cleared)
        {
            emptyStars.SetActive(true);

            // Each star is switched on, then kept only if its index is below the grade, so grade 2
            // shows stars 0 and 1 and hides the rest.
            for(int i = 0; i < stars.Length; ++i)
            {
                stars[i].gameObject.SetActive(true);

                if(stars[i].gameObject.activeSelf)
                {
                    if(i < level.record.Grade)
                    {
                        stars[i].gameObject.SetActive(true);
                        stars[i].spriteName = "score_star_01";
                    }
                    else
                    {
                        stars[i].gameObject.SetActive(false);
                    }
                }
            }
        }
        else
        {
            emptyStars.SetActive(false);

            for(int i = 0; i < stars.Length; ++i)
            {
                stars[i].gameObject.SetActive(false);
            }
        }

        if(level.Opened)
        {
            // The level type indexes bgColors, so type values above 8 fail the assert.
            Debugger.Assert((int)level.Type < bgColors.Length);
            background.spriteName = "btn_stage_" + bgColors[(int)level.Type];
        }
        else
        {
            background.spriteName = "btn_stage_gray";
        }
        
        // Numbers run on across themes: baseIndex 20 with level index 4 shows 25. Numbers of 100
        // or more are drawn at 80% scale.
        int idx = theme.baseIndex + level.Index + 1;
        number.scale = idx < 100 ? Vector3.one : Vector3.one * 0.8f;
        number.text = idx.ToString();
        // Locked levels can still be clicked when the cheat flag is on.
        boxCollider.enabled = _level.Opened || Profile.IsEnableCheat;
    }

    public void SetEpisodeGate(Data.Episode episode)
    {
        Debugger.Assert(episode != null);
        
        ground.gameObject.SetActive(true);
        sign.gameObject.SetActive(true);

        // Theme index 2 uses its own ground block art.
        if(theme.Index == 2)
        {
            ground.spriteName = "object_5_block_big";
        }
        else
        {
            ground.spriteName = "object_block_big";
        }

        signNumber.text = episode.requireStarCount.ToString();
        signNumber.Commit();
    }

    public void SetEpisodeSign(Data.Episode episode)
    {
        Debugger.Assert(episode != null);

        if(episode.record.IsOpened)
        {
            sign.gameObject.SetActive(false);
        }
        else
        {
            sign.gameObject.SetActive(true);
        }
    }

    public void SetJewelBox(Data.Episode episode)
    {
        Debugger.Assert(episode != null);

        // A claimed reward pools away any chest. Otherwise a chest is created once at a fixed
        // local offset and reused on later calls.
        if(episode.record.GainedReward)
        {
            // active 상태라면
            DeactiveJewelBox();
        }
        else
        {
            // 커스터마이징은 여기서.
            if(jewelBox == null)
            {
                jewelBox = BMPool.GetItem<JewelBox>("JewelBox", transform);

                jewelBox.transform.localPosition = new Vector3(-0.813f, -2.3f, 1f);

                jewelBox.Init(JEWELBOX_TYPE.DEFAULT);
            }
            
            jewelBox.gameObject.SetActive(true);
        }
    }

    public void DeactiveJewelBox()
    {
        if(jewelBox != null)
        {
            BMPool.Abandon(jewelBox.gameObject);
            jewelBox = null;
        }
    }

    public void OpenJewelBox()
    {
        // This throws if no chest exists, so SetJewelBox must have created one first.
        StartCoroutine(jewelBox.CoOpenJewelBox());
    }

    void OnClick(tk2dUIItem item)
    {
        Scene.SendMessage<WorldSceneHandler>("OnClickLevel", new object[]{this, theme, level}, SendMessageOptions.RequireReceiver);
    }
}
