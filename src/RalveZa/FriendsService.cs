/*
 * Keeps a cached friend list filled from network responses, answers membership queries from it,
 * and starts profile picture loads through the operation executor. RequestFriends sends the
 * request; on success a non-null list replaces the cache. On success and on failure the callback
 * receives the cache, with the local user filtered out unless asked otherwise. Profile picture
 * loading turns an http URL into a bare file name and asks the bundled texture library for that
 * name.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Collections;

namespace RalveZa
{
  public class FriendsService : IFriendsService
  {
    /// <summary>
    /// Starts empty after PostConstruct and is only ever replaced as a whole, never merged; a
    /// failed request leaves the previous list in place.
    /// </summary>
    private List<FriendVO> cachedFriends;

    private const int MAX_FILENAME_LENGTH = 255;

    [Inject]
    public IUserModel userModel { get; set; }

    [Inject]
    public IMessageService messageService { get; set; }

    [Inject]
    public IOperationExecutor executor { get; set; }

    [Inject]
    public INetworkService networkService { get; set; }

    [Inject]
    public IBundledTexturesLibrary bundledTexturesLibrary { get; set; }


    [PostConstruct]
    public void PostConstruct()
    {
      cachedFriends = new List<FriendVO>();
    }

    public void RequestFriends(FriendsRetrievedHandler onFriendsRetrieved, bool includeSelf = false)
    {
      GetFriendsRequestVO request = new GetFriendsRequestVO();
      request.onSuccess = delegate(GetFriendsResponseVO responseVO)
        {
          StoreFriends(responseVO.friends);
          onFriendsRetrieved(GetFilteredFriends(includeSelf), true);
        };
      request.onFailure = delegate(GetFriendsResponseVO responseVO)
        {
          // Uses return_info when present, else error. The callback runs with the cached data
          // before the error is shown.
          var errorMessage = responseVO.return_info != null? responseVO.return_info : responseVO.error;
          onFriendsRetrieved(GetFilteredFriends(includeSelf), false);
          messageService.ShowError(errorMessage);
        };

      networkService.ExecuteRequest(request);
    }

    private void StoreFriends(List<FriendVO> friends)
    {
      // A null list from the server keeps the old cache instead of clearing it.
      if (friends != null)
        cachedFriends = friends;
    }

    public bool IsFriend(string turboId)
    {
      foreach (FriendVO currentFriend in cachedFriends)
      {
        if (currentFriend.turbo_user_id == turboId)
          return true;
      }

      return false;
    }

    /// <summary>
    /// With includeSelf the cached list itself is returned, so callers share it; otherwise a new
    /// list is built without the entries whose id equals the user model's id.
    /// </summary>
    private List<FriendVO> GetFilteredFriends(bool includeSelf)
    {
      if (includeSelf)
        return cachedFriends;

      List<FriendVO> filteredFriends = new List<FriendVO>();

      foreach (FriendVO friend in cachedFriends)
      {
        if (friend.turbo_user_id != userModel.id)
          filteredFriends.Add(friend);
      }

      return filteredFriends;
    }

    public void UpdateProfilePicture(ProfilePicRetrievedHandler picHandler, string url, string turboId, bool forceUpdate)
    {
      // Nothing happens when either the executor or the handler is missing.
      if(executor != null && picHandler != null)
        executor.Execute(UpdateProfilePictureInternal(picHandler, url, turboId, forceUpdate));
    }

    private IEnumerator UpdateProfilePictureInternal(ProfilePicRetrievedHandler picHandler, string url, string turboId, bool forceUpdate)
    {
      if (url == null)
        yield break;

      // Example: a URL ending in /pics/abc.png becomes abc.png after the split and abc once the
      // extension is removed. Values that do not start with http are passed through unchanged as
      // the texture name.
      if (url.StartsWith("http"))
      {
        url = url.Split(new char[] { '/' }).Last();
        url = Path.GetFileNameWithoutExtension(url);
      }

      yield return null;

      bundledTexturesLibrary.LoadTexture(url, BundledTextureLibraryType.Generic, delegate(Texture2D texture)
      {
        if (picHandler != null)
          picHandler(texture);
      });
    }

    private string TextureFilePath(string url, bool usePrefix)
    {
      var prefix = (usePrefix) ? "file://" : String.Empty;

      if (url == null)
      {
        return String.Empty;
      }

      var path = url;

      // Every character that is invalid in a file name becomes an underscore. Then .png is
      // appended unless the path already ends with it, case-insensitively. A path over 255
      // characters keeps only its last 255.
      foreach (char c in Path.GetInvalidFileNameChars())
      {
        path = path.Replace(c, '_');
      }

      if (!path.ToLower().EndsWith(".png"))
      {
        path = path + ".png";
      }

      //iOS doesn't like to save images with path names
      //greater than 255 characters. Reduce the path by removing
      //the beginning portion of the filename.

      if (path.Length > MAX_FILENAME_LENGTH)
        path = path.Substring(path.Length - MAX_FILENAME_LENGTH);

      return prefix + Application.persistentDataPath + "/turbofriends/" + path;
    }

    public void ReleaseProfilePicture(Texture2D texture)
    {
      // Destroys the texture object, so callers must not use it after releasing it.
      UnityEngine.Object.Destroy(texture);
    }
  }
}
