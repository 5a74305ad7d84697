/*
 * Fetches the newest 20 search results for a channel from the YouTube Data API, then downloads
 * each video's high thumbnail one at a time and turns it into a clickable sprite laid out in a
 * row. Clicking a sprite opens the embedded player for its id in an Android web view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public class YoutubeManager : MonoBehaviour
{
    string apiKey = "YOUR_YOUTUBE_API_KEY";
    string channelId = "YOUR_CHANNEL_ID";

	// Use this for initialization
	void Start ()
    {
        StartCoroutine(Download());
    }

    IEnumerator Download()
    {
        string url = "https://www.googleapis.com/youtube/v3/search?key="+apiKey+"&channelId="+channelId+"&part=snippet,id&order=date&maxResults=20";
        WWW request = new WWW(url);
        yield return request;

        if(request.error != null)
        {
            print(request.error);
        }
        else
        {
            print(request.text);
            JSONNode response = JSON.Parse(request.text);
            if(response != null)
            {
                int i = 0;

                foreach(JSONNode item in response["items"].Childs)
                {
                    // Search results can also be channels or playlists, which carry no videoId;
                    // only videos advance i, so sprites stay evenly spaced.
                    if(item["id"]["videoId"] != null)
                    {
                        // Waiting on each thumbnail keeps downloads one at a time.
                        yield return StartCoroutine(DownloadThumbnail(i, item["id"]["videoId"].Value, item["snippet"]["thumbnails"]["high"]["url"].Value));
                        i++;
                    }
                }
            }
        }
    }

    IEnumerator DownloadThumbnail(int i, string id, string url)
    {
        WWW request = new WWW(url);
        yield return request;

        if (request.error != null)
        {
            print(request.error);
        }
        else
        {
            GameObject item = new GameObject("Video");
            // Thumbnails sit 500 units apart along x; the third video, i = 2, lands at x = 1000.
            item.transform.position = new Vector3(i*500,0,0);

            // LoadImage resizes this empty texture to the image's own dimensions.
            Texture2D texture = new Texture2D(0, 0);
            texture.LoadImage(request.bytes);

            tk2dSprite doggySprite = item.AddComponent<tk2dSprite>();
            tk2dSpriteFromTexture fromTexture = item.AddComponent<tk2dSpriteFromTexture>();
            fromTexture.texture = texture;
            // One pixel per unit makes the sprite's size equal the image's pixel size.
            fromTexture.spriteCollectionSize.pixelsPerMeter = 1;
            fromTexture.ForceBuild();

            item.AddComponent<BoxCollider2D>();
            item.AddComponent<tk2dUIItem>();
            item.GetComponent<tk2dUIItem>().OnClickUIItem += HandleClick;
            item.AddComponent<VideoThumbnail>().id = id;
        }

        
    }

    void HandleClick(tk2dUIItem item)
    {
        OpenVideo("https://www.youtube.com/embed/" + item.GetComponent<VideoThumbnail>().id + "?rel=0&showinfo=0&controls=1&&modestbranding=0");
    }

    void OpenVideo(string link)
    {
        Prime31.EtceteraAndroid.showCustomWebView(link,true,false);
    }
}
