/*
 * Collects the battle map's spawn points, bot waypoints, lobby waypoints and cars from child
 * transforms when the map loads, and answers spatial queries over the bot waypoints. The queries
 * depend on OnLoad having filled the lists. PointsInZone also reads the current safe zone from
 * Boot.Stager.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Battle_Royale {

    public class MapBattle : BaseMap {

        [SerializeField] private Transform playerSpawnsObj = null;
        [SerializeField] private Transform botWaypointsParent = null;
        [SerializeField] private Transform lobbyBotWaypointsParent = null;
        [SerializeField] private Transform carsParent = null;

        private List<Transform> _botWaypoints;
        private List<Transform> _lobbyBotWaypoints;
        private List<ITarget> _cars;
        private List<PlayerSpawn> playerSpawns = new List<PlayerSpawn>();

        public List<PlayerSpawn> PlayerSpawns { get { return playerSpawns; } }
        public List<ITarget> Cars { get { return _cars; } }

        protected override void OnLoad() {
            // Fills the existing list in place, so the reference returned by PlayerSpawns stays
            // the same across loads.
            playerSpawnsObj.GetComponentsInChildren(playerSpawns);
            // Bot targets
            _botWaypoints = new List<Transform>();
            for (int i = 0; i < botWaypointsParent.childCount; i++) {
                _botWaypoints.Add(botWaypointsParent.GetChild(i));
            }
            _lobbyBotWaypoints = new List<Transform>();
            for (int i = 0; i < lobbyBotWaypointsParent.childCount; i++) {
                _lobbyBotWaypoints.Add(lobbyBotWaypointsParent.GetChild(i));
            }
            // Car targets
            _cars = new List<ITarget>();
            // A child without a Car component adds a null entry.
            for (int i = 0; i < carsParent.childCount; i++) {
                _cars.Add(
                        carsParent.GetChild(i).gameObject.GetComponent<Car>()
                );
            }
        }



        protected override void OnUnload() {
        
        }
        // Dist = distance from the safe zone border
        public List<Transform> PointsInZone(float dist) {
            List<Transform> inZone = new List<Transform>();
            // Keeps points whose slack inside the border is strictly greater than dist. Example:
            // zone radius 100, waypoint 70 from the centre, slack 30; dist 20 keeps it, dist 30
            // does not. A negative dist also admits points outside the zone.
            _botWaypoints.ForEach(p => {
                Vector2 xz = new Vector2(p.position.x, p.position.z);
                if (Boot.Stager.ZRadius - Vector2.Distance(xz, Boot.Stager.ZCenter) 
                    > dist) inZone.Add(p);
            });
            return inZone;
        }
        
        public Transform XZClosestPoint(Vector3 pos) {
            Transform minTransform = null;
            // Starts at the largest float so the first waypoint always wins the comparison; with
            // no waypoints the method returns null.
            float minDist = float.MaxValue;
            foreach(Transform point in _botWaypoints) {
                float xzDist = Utils.PlaneDistSquared(point.position, pos);
                if (xzDist < minDist) {
                    minTransform = point;
                    minDist = xzDist;
                }
            }
            return minTransform;
        }


        public Transform RandomLobbyWaypoint() {
            // Picks among the lobby waypoint children collected in OnLoad.
            return _lobbyBotWaypoints.RandomElement();
        }
    }
}
