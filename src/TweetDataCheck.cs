/*
 * Validates the tweet master data when the component starts. It loads every tweet, checks that ids
 * are unique, then checks each tweet's type. Failures are only logged, and the returned bools are
 * ignored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TweetDataCheck : MonoBehaviour
{
    private void Start()
    {
        List<Tweet> tweetList = TweetDao.GetInst().GetAll();
        CheckTweetId(tweetList);

        for (int i = 0; i < tweetList.Count; i++)
        {
            CheckTweetType(tweetList[i]);
        }
    }

    public bool CheckTweetId(List<Tweet> tweetList)
    {
        // The keys act as the set of ids already seen; the first repeat logs and ends the scan.
        Dictionary<Int32, String> listCount = new Dictionary<Int32, String>();

        for (int i = 0; i < tweetList.Count; i++)
        {
            if (!listCount.ContainsKey(tweetList[i].id))
            {
                listCount.Add(tweetList[i].id, "Test Id is listed");
            }
            else
            {
                Debug.LogError("Tweett ID is not unique: " + tweetList[i].id);
                return false;
            }
        }

        return true;
    }

    public bool CheckTweetType(Tweet tweet)
    {
        string tweetType = tweet.type;

        // Only an empty type string fails; the check does nothing else with the type value.
        if (tweetType != string.Empty)
        {
            return true;
        }

        Debug.LogError("Tweet Type: " + tweetType + " is not on definition at id: " + tweet.id);

        return false;
    }
}
