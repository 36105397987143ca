// Stand-in for the Facebook SDK for Unity's FB (Facebook.Unity): sign-in and Graph calls answered from a local JSON file
// (FB.UserDataFile) holding the user and their friends; callbacks come on the main loop (UnityHost.Post).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public static class FB
    {
        private static readonly string[] MeFields = { "id", "name", "first_name", "last_name", "email", "username", "gender", "birthday" };
        private static string userDataFile;
        private static JObject user;

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return user != null; }
        }

        // Setting the file starts a fresh SDK state: not initialized, not logged in.
        public static string UserDataFile
        {
            get
            {
                if (userDataFile == null)
                {
                    userDataFile = FindSampleFile(Directory.GetCurrentDirectory()) ?? FindSampleFile(AppContext.BaseDirectory)
                        ?? Path.Combine("stubs", "Facebook", "facebook-user.json");
                }
                return userDataFile;
            }
            set
            {
                userDataFile = value;
                IsInitialized = false;
                LogOut();
            }
        }

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null)
        {
            IsInitialized = true;
            if (onInitComplete != null)
            {
                UnityHost.Post(() => onInitComplete());
            }
        }

        /// <summary>
        /// ActivateApp does nothing here, while the Facebook SDK logs an app activation event.
        /// </summary>
        public static void ActivateApp()
        {
        }

        /// <summary>
        /// The permissions are ignored and no login dialog is shown, unlike the SDK; the user comes
        /// from UserDataFile, and the token is made up here rather than issued by Facebook.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            var result = new FacebookResult();
            try
            {
                user = JObject.Parse(File.ReadAllText(UserDataFile));
                AccessToken.CurrentAccessToken = new AccessToken { TokenString = "EAAB" + Guid.NewGuid().ToString("N") };
                result.RawResult = new JObject { ["user_id"] = user["id"], ["access_token"] = AccessToken.CurrentAccessToken.TokenString }.ToString(Formatting.None);
            }
            catch (Exception e)
            {
                LogOut();
                result.Error = "não foi possível entrar no Facebook: o arquivo do usuário " + UserDataFile + " não pôde ser lido (" + e.Message + ")";
                result.RawResult = string.Empty;
            }
            Answer(callback, result);
        }

        public static void LogOut()
        {
            user = null;
            AccessToken.CurrentAccessToken = null;
        }

        // "/me" answers the user's own fields; a query naming "friends" answers {"id":..,"friends":{"data":[...]}}.
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            // The HTTP method is ignored and no Graph request is sent, unlike the SDK; only "/me"
            // and friends queries get an answer.
            var result = new FacebookResult { RawResult = string.Empty };
            if (user == null)
            {
                result.Error = "usuário não conectado ao Facebook";
            }
            else if (query.Contains("friends"))
            {
                JToken friends = user.SelectToken("friends.data") ?? new JArray();
                result.RawResult = new JObject { ["id"] = user["id"], ["friends"] = new JObject { ["data"] = friends } }.ToString(Formatting.None);
            }
            else if (query.StartsWith("/me"))
            {
                result.RawResult = new JObject(MeFields.Where(f => user[f] != null).Select(f => new JProperty(f, user[f]))).ToString(Formatting.None);
            }
            else
            {
                result.Error = "consulta não suportada: " + query;
            }
            Answer(callback, result);
        }

        private static void Answer<T>(FacebookDelegate<T> callback, FacebookResult result) where T : IResult
        {
            if (callback != null)
            {
                UnityHost.Post(() => callback((T)(IResult)result));
            }
        }

        private static string FindSampleFile(string folder)
        {
            for (DirectoryInfo dir = new DirectoryInfo(folder); dir != null; dir = dir.Parent)
            {
                string path = Path.Combine(dir.FullName, "stubs", "Facebook", "facebook-user.json");
                if (File.Exists(path))
                {
                    return path;
                }
            }
            return null;
        }

        public static class Mobile
        {
            public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl = null, FacebookDelegate<IAppInviteResult> callback = null)
            {
                // No invite dialog is shown: the callback always gets a completed result, where
                // the SDK's dialog lets the user cancel.
                Debug.Log("FB.Mobile.AppInvite: convite " + appLinkUrl + " com a imagem " + previewImageUrl);
                Answer(callback, new FacebookResult { RawResult = "{\"didComplete\":true}" });
            }
        }
    }
}
