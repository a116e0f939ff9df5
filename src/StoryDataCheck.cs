/*
 * Validates the story master data when the component starts. Start checks the story ids, then
 * requests the face, shape and background sprite for every story through SpriteFactoryFacade. Each
 * request carries a callback that logs when the sprite is missing. Each sprite check logs its
 * success line right after issuing the requests, independent of what the callbacks report.
 */
using System.Collections.Generic;
using UnityEngine;

public class StoryDataCheck : MonoBehaviour
{
    private void Start()
    {
        CheckStoryId();

        CheckFace();
        CheckShape();
        CheckBackground();
    }


    private void CheckStoryId()
    {
        List<Story> all = StoryDao.GetInst().GetAll();

        int lastId = 0;

        for (int i = 0; i < all.Count; i++)
        {
            int storyId = all[i].storyId;

            // Ids from 1 to 999 pass without being compared to lastId.
            if (storyId >= 1 && storyId <= 999)
            {
                continue;
            }
            else
            {
                if (storyId < lastId)
                {
                    Debug.LogError("Story id is not correct:" + storyId);
                }
                else if (storyId == lastId + 1)
                {
                    lastId = storyId;
                }
                else
                {
                    if (storyId > lastId)
                    {
                        Debug.LogError("StoryId is not correct:" + storyId);
                    }
                }
            }
        }

        // Logged unconditionally, even after an error was reported above.
        Debug.Log("StoryID is correct");
    }

    private void CheckFace()
    {
        List<Story> storyList = StoryDao.GetInst().GetAll();

        for (int i = 0; i < storyList.Count; i++)
        {
            string face = storyList[i].face;
            // A null face is reported here, and no sprite is requested for it.
            if (face == null)
            {
                Debug.LogError("face is null at no: " + storyList[i].no);
                continue;
            }

            // index is a fresh copy on each pass, so the callback reads the no of the row that
            // requested the sprite rather than the loop's final value.
            int index = i;

            SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.LoadSprite(EnumSpriteType.Fase, storyList[i].face, delegate (Sprite sprite)
            {
                if (sprite != null)
                {
                    return;
                }

                Debug.LogError("Story Face: " + face + " is not on definition at id: " + storyList[index].no);

            });
        }

        Debug.Log("Story Face is okay");
    }

    private void CheckShape()
    {
        List<Story> storyList = StoryDao.GetInst().GetAll();

        for (int i = 0; i < storyList.Count; i++)
        {
            string shape = storyList[i].shape;

            // A null shape is skipped without a message, so a missing shape is allowed while a
            // missing face is reported.
            if (shape == null)
            {
                continue;
            }

            int index = i;

            SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.LoadSprite(EnumSpriteType.Shape, storyList[i].shape, delegate (Sprite sprite)
            {
                if (sprite != null)
                {
                    return;
                }

                Debug.LogError("Story Shape: " + shape + " is not on definition at id: " + storyList[index].no);
            });
        }

        Debug.Log("Shape is okay");
    }

    private void CheckBackground()
    {
        List<Story> storyList = StoryDao.GetInst().GetAll();

        for (int i = 0; i < storyList.Count; i++)
        {
            string background = storyList[i].background;

            int index = i;

            // Background has no null check before the request; the callback logs the row when the
            // sprite is null or when the background name itself is null.
            SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.LoadSprite(EnumSpriteType.StoryBack, storyList[i].background, delegate (Sprite sprite)
            {
                if (sprite != null && background != null)
                {
                    return;
                }

                Debug.LogError("Story Background: " + background + " is not on definition at id: " + storyList[index].no);

            });
        }

        Debug.Log("Story Background is okay");
    }
}
