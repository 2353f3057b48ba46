/*
 * Checks the editor-assigned weapon display entries and the JSON weapon stats, then indexes both
 * by name for lookups. Init does the work in a fixed order: global switch and dispersion values
 * first, then enabled views into viewMap, then the JSON list. Each weapon is attached to the view
 * with the same name before its mode-specific checks read that view. The first bad value throws a
 * UnityException and stops the pass. The Has, Get and index methods only see entries once Init has
 * filled the maps.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;
using UnityEngine;

namespace Battle_Royale
{
    public class WeaponsData : BaseObj
    {
        /// <summary>
        /// Must be greater than zero; Init rejects zero, negatives and values within float
        /// tolerance of zero.
        /// </summary>
        public float switchTime;
        /// <summary>
        /// Must be above zero and strictly below switchTime, for example 0.2 with a switchTime of
        /// 0.5.
        /// </summary>
        public float switchDelay;
        /// <summary>
        /// Dispersion distance and radius must both be above zero or Init throws.
        /// </summary>
        public float dispersionDistance;
        public float dispersionRadius;
        public List<WeaponView> views;
        /// <summary>
        /// Its text must hold a JSON array of weapon objects; Init replaces weapons with the parsed
        /// list.
        /// </summary>
        public TextAsset weaponsJsonAsset;
        public List<WeaponData> weapons;

        /// <summary>
        /// Filled in JSON order as each weapon passes its checks, so after a complete Init a name's
        /// position here matches its index in weapons.
        /// </summary>
        public List<string> weaponNames = new List<string>();
        /// <summary>
        /// Keyed by view name and holding enabled views only. Init does not clear it, so a second
        /// call on the same instance throws a duplicate-name error at the first enabled view.
        /// </summary>
        Dictionary<string, WeaponView> viewMap = new Dictionary<string, WeaponView>();
        Dictionary<string, WeaponData> weaponMap = new Dictionary<string, WeaponData>();
        bool inited = false;

        public WeaponsData()
        {
        }

        public bool HasView(string name)
        {
            return viewMap.ContainsKey(name);
        }

        /// <summary>
        /// Uses the dictionary indexer, which throws KeyNotFoundException for an unknown name; call
        /// HasView first when the name may be absent.
        /// </summary>
        public WeaponView GetView(string name)
        {
            return viewMap[name];
        }

        public bool HasWeapon(string name)
        {
            return weaponMap.ContainsKey(name);
        }

        /// <summary>
        /// Throws KeyNotFoundException for a name that did not pass Init; HasWeapon tells
        /// beforehand.
        /// </summary>
        public WeaponData GetWeapon(string name)
        {
            return weaponMap[name];
        }

        /// <summary>
        /// Reads the list directly, so an index outside 0 to Count-1 throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public WeaponData GetWeapon(int index)
        {
            return weapons[index];
        }

        /// <summary>
        /// Returns -1 for an unknown name, which GetWeapon(int) would reject.
        /// </summary>
        public int WeaponIndex(string name)
        {
            return weaponNames.IndexOf(name);
        }

        public void Init()
        {
            // Mathf.Approximately counts values within float tolerance of zero as zero, so tiny
            // positive times are rejected along with zero and negatives.
            if (switchTime < 0 || Mathf.Approximately(switchTime, 0))
            {
                throw new UnityException(string.Format("Invalid Weapons Switch Time \"{0}\"", switchTime));
            }

            // The delay must fit inside the switch: switchTime 0.5 accepts 0.3 but rejects 0.5 and
            // 0.6.
            if (switchDelay < 0 || Mathf.Approximately(switchDelay, 0) || switchDelay >= switchTime)
            {
                throw new UnityException(string.Format("Invalid Weapons Switch Delay \"{0}\" For Switch Time \"{1}\"", switchDelay, switchTime));
            }

            if (dispersionDistance < 0 || Mathf.Approximately(dispersionDistance, 0))
            {
                throw new UnityException(string.Format("Invalid Weapons Dispersion Distance \"{0}\"", dispersionDistance));
            }

            if (dispersionRadius < 0 || Mathf.Approximately(dispersionRadius, 0))
            {
                throw new UnityException(string.Format("Invalid Weapons Dispersion Radius \"{0}\"", dispersionRadius));
            }

            foreach (WeaponView view in views)
            {
                // Disabled views never enter viewMap, so a JSON weapon with the same name fails
                // later with a not-found error.
                if (view.disabled)
                {
                    continue;
                }

                if (string.IsNullOrEmpty(view.name))
                {
                    throw new UnityException(string.Format("Weapon View Name Is Empty"));
                }

                // Only enabled views take part in the duplicate check, so a disabled entry may
                // share a name with an enabled one.
                if (viewMap.ContainsKey(view.name))
                {
                    throw new UnityException(string.Format("Duplicate Weapon View Name \"{0}\"", view.name));
                }

                if (view.icon == null)
                {
                    throw new UnityException(string.Format("Invalid Weapon View Icon \"{0}\"", view.name));
                }

                if (view.prefab == null)
                {
                    throw new UnityException(string.Format("Invalid Weapon View Prefab \"{0}\"", view.name));
                }

                viewMap.Add(view.name, view);

                // Each accepted prefab is passed to Boot.PreSpawn right after its view is
                // registered.
                Boot.PreSpawn(view.prefab);
            }

            // 必须先指定viewsAsset之后，再解析weaponsAsset

            if (weaponsJsonAsset == null ||  string.IsNullOrEmpty(weaponsJsonAsset.text))
            {
                // A missing asset and an empty text both stop here, before deserialization.
                throw new UnityException(string.Format("Invalid Weapons Json Asset"));
            }

            try
            {
                // Slot and mode are read as enum names through StringEnumConverter. An unknown
                // name or malformed JSON throws, and the catch below rethrows it with the original
                // exception text.
                weapons = JsonConvert.DeserializeObject<List<WeaponData>>(weaponsJsonAsset.text);
            }
            catch (System.Exception e)
            {
                throw new UnityException(string.Format("Weapons Json Deserialize Error: {0}", e));
            }

            foreach (WeaponData weapon in weapons)
            {
                if (string.IsNullOrEmpty(weapon.name))
                {
                    throw new UnityException(string.Format("Weapon Name Is Empty"));
                }

                if (weaponMap.ContainsKey(weapon.name))
                {
                    throw new UnityException(string.Format("Duplicate Weapon Name \"{0}\"", weapon.name));
                }

                // Weapons are matched to views by identical name, so every weapon in the JSON
                // needs an enabled view entry.
                if (!HasView(weapon.name))
                {
                    throw new UnityException(string.Format("Weapon View \"{0}\" Not Found", weapon.name));
                }

                // Attached before the mode checks because the melee and firearm branches read
                // weapon.View.
                weapon.SetView(GetView(weapon.name));

                // Unknown and MaxType are both rejected, so only the other slot members pass; the
                // mode check below works the same way.
                if (weapon.slot == SlotType.Unknown || weapon.slot == SlotType.MaxType)
                {
                    throw new UnityException(string.Format("Invalid Weapon Slot \"{0}\"", weapon.name));
                }

                if (weapon.mode == WeaponMode.Unknown || weapon.mode == WeaponMode.MaxMode)
                {
                    throw new UnityException(string.Format("Invalid Weapon Mode \"{0}\"", weapon.name));
                }

                if (weapon.damage < 0 || Mathf.Approximately(weapon.damage, 0))
                {
                    throw new UnityException(string.Format("Invalid Weapon \"{0}\" Damage \"{1}\"", weapon.name, weapon.damage));
                }

                if (weapon.shotTime < 0 || Mathf.Approximately(weapon.shotTime, 0))
                {
                    throw new UnityException(string.Format("Invalid Weapon \"{0}\" Shot Time \"{1}\"", weapon.name, weapon.shotTime));
                }

                // Unlike switchDelay, shotDelay may be zero or equal to shotTime: with shotTime
                // 0.2, delays 0 and 0.2 pass and 0.25 throws.
                if (weapon.shotDelay < 0 || weapon.shotDelay > weapon.shotTime)
                {
                    throw new UnityException(string.Format("Invalid Weapon \"{0}\" Shot Delay \"{1}\" For Shot Time \"{2}\"", weapon.name, weapon.shotDelay, weapon.shotTime));
                }

                if (weapon.mode == WeaponMode.Melee)
                {
                    if (weapon.View.meleeAnimation == AnimMelee.Unknown)
                    {
                        throw new UnityException(string.Format("Invalid Weapon View Melee Animation \"{0}\"", weapon.View.name));
                    }

                    if (weapon.meleeAngle < 0 || Mathf.Approximately(weapon.meleeAngle, 0))
                    {
                        throw new UnityException(string.Format("Invalid Weapon \"{0}\" Melee Angle \"{1}\"", weapon.name, weapon.meleeAngle));
                    }
                }
                else if (weapon.mode == WeaponMode.Firearm)
                {
                    if (weapon.View.animation == AnimWeapon.Unknown)
                    {
                        throw new UnityException(string.Format("Invalid Weapon View Animation \"{0}\"", weapon.View.name));
                    }

                    if (weapon.maxAmmo <= 0)
                    {
                        throw new UnityException(string.Format("Invalid Weapon \"{0}\" Max Ammo \"{1}\"", weapon.name, weapon.maxAmmo));
                    }

                    // Clip must lie between 1 and maxAmmo inclusive, for example clip 30 with
                    // maxAmmo 90; clip 100 throws.
                    if (weapon.clip <= 0 || weapon.clip > weapon.maxAmmo)
                    {
                        throw new UnityException(string.Format("Invalid Weapon \"{0}\" Clip \"{1}\" For Max Ammo \"{2}\"", weapon.name, weapon.clip, weapon.maxAmmo));
                    }

                    if (weapon.reloadTime < 0 || Mathf.Approximately(weapon.reloadTime, 0))
                    {
                        throw new UnityException(string.Format("Invalid Weapon \"{0}\" Reload Time \"{1}\"", weapon.name, weapon.reloadTime));
                    }

                    // A zero or negative count, such as a field left out of the JSON and so left
                    // at 0, is raised to 1 instead of throwing.
                    if (weapon.shotNum <= 0)
                    {
                        weapon.shotNum = 1;
                    }

                    // Zero dispersion is allowed; only negatives throw.
                    if (weapon.dispersion < 0)
                    {
                        throw new UnityException(string.Format("Invalid Weapon \"{0}\" Dispersion \"{1}\"", weapon.name, weapon.dispersion));
                    }
                }
                else
                {
                    // Only Melee and Firearm are accepted; any other mode value ends here.
                    throw new UnityException(string.Format("Unsupported Weapon \"{0}\" Mode \"{1}\"", weapon.name, weapon.mode));
                }

                // The range checks apply to both modes.
                if (weapon.maxRange < 0 || Mathf.Approximately(weapon.maxRange, 0))
                {
                    throw new UnityException(string.Format("Invalid Weapon \"{0}\" Max Range \"{1}\"", weapon.name, weapon.maxRange));
                }

                // effectiveRange must be above zero and at most maxRange: with maxRange 100, 100
                // passes and 120 throws.
                if (weapon.effectiveRange < 0 || Mathf.Approximately(weapon.effectiveRange, 0) || weapon.effectiveRange > weapon.maxRange)
                {
                    throw new UnityException(string.Format("Invalid Weapon \"{0}\" Effective Range \"{1}\"", weapon.name, weapon.effectiveRange));
                }

                // A weapon is stored only after every check passes; if a later weapon throws,
                // earlier ones stay in the maps.
                weaponMap.Add(weapon.name, weapon);
                weaponNames.Add(weapon.name);
            }

            inited = true;
        }
    }

    /// <summary>
    /// Serializable so Unity can edit the views list in the inspector.
    /// </summary>
    [System.Serializable]
    public class WeaponView
    {
        public string name;                     // 主键

        public bool disabled = false;           // 是否停用
        public Sprite icon;                     // 图标
        public GameObject prefab;               // 预制
        public GameObject projectile;           // 抛射物

        public AnimWeapon animation;            // 动作枚举
        public AnimMelee meleeAnimation;        // 近战动作枚举

        public Vector3 offset;                  // 枪口偏移量
        public Vector3 rotation;                // 枪口旋转量

        public AudioClip switchSound;           // 切换音效片段
        public AudioClip shotSound;             // 射击音效片段
        public AudioClip noAmmoSound;           // 缺值音效片段
        public AudioClip reloadSound;           // 补给音效片段
    }

    /// <summary>
    /// Built by Newtonsoft from the JSON, which sets the public fields by name; fields absent from
    /// the JSON keep their defaults.
    /// </summary>
    [System.Serializable]
    public class WeaponData
    {
        public string name;                     // 主键

        /// <summary>
        /// Private, so the JSON never sets it; Init fills it through SetView.
        /// </summary>
        WeaponView view;                        // 视图
        
        [JsonConverter(typeof(StringEnumConverter))]
        public SlotType slot;
        [JsonConverter(typeof(StringEnumConverter))]
        public WeaponMode mode;

        public float meleeAngle;                // 近战扇形检测角度

        public float damage;                    // 造成伤害

        public int maxAmmo;                     // 持有容量
        public int clip;                        // 弹仓值
        public float reloadTime;                // 装填耗时

        public float shotTime;                  // 开火间隔
        public float shotDelay;                 // 开火动作帧耗时

        public int shotNum;                     // 产生抛射物数量，一枪散
        public float dispersion;                // 同时产射抛射物散射角度

        public float effectiveRange;            // 伤害开始随距离衰减的有效射程
        public float maxRange;                  // 命中检测最大射程距离

        public WeaponData()
        {
        }

        /// <summary>
        /// JsonIgnore keeps the view reference out of any JSON written from this object.
        /// </summary>
        [JsonIgnore]
        public WeaponView View
        {
            get
            {
                return view;
            }
        }

        public void SetView(WeaponView _view)
        {
            view = _view;
        }
    }
}
