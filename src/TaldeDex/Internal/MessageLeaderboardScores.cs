/*
 * Parses a leaderboard JSON payload into a leaderboard name and a list of PlayerScore entries.
 * Each score entry needs rank, name and score; "self" and "fbid" are optional. When "fbid" is
 * present, the picture comes from the Facebook service reached through Services. The raw JSON is
 * kept for ToString.
 */
using UnityEngine;
using System;
using MiniJSON;
using System.Collections.Generic;

namespace TaldeDex.Internal
{
    public class MessageLeaderboardScores
    {
        string originalJson;

        public string leaderboard;
        public List<PlayerScore> scores = new List<PlayerScore>();

        public MessageLeaderboardScores(string jsonString)
        {
            originalJson = jsonString;
            // A root that is not a JSON object gives null here, and the next line then throws.
            var dicc = Json.Deserialize(jsonString) as Dictionary<string, object>;
            leaderboard = (string)dicc["leaderboard"];
            var jsonScores = dicc["scores"] as List<object>;
            foreach (Dictionary<string, object> item in jsonScores)
            {
                var ps = new PlayerScore();
                // Unboxing needs the exact boxed type, so the long is unboxed first and then
                // narrowed; a score of 1500 parsed as long 1500 becomes int 1500.
                ps.rank = (int)((long)item["rank"]);
                ps.name = (string)item["name"];
                ps.score = (int)((long)item["score"]);
                ps.self = false;
                // "self" is optional and stays false when absent; Convert accepts a bool or other
                // convertible value.
                if (item.ContainsKey("self"))
                    ps.self = Convert.ToBoolean(item["self"]);
                ps.picture = null;
                // Without "fbid" the picture stays null.
                if (item.ContainsKey("fbid"))
                {
                    ps.picture = Services.GetInstance().GetFacebook().GetProfilePicture((string)item["fbid"]);
                }
                scores.Add(ps);
            }
        }

        public override string ToString()
        {
            return GetType().FullName + " " + originalJson;
        }
    }
}
