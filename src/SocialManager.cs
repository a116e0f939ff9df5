/*
 * Empty singleton component; everything it offers comes from SingletonMonoBehaviour.
 */
using UnityEngine;
public class SocialManager : SingletonMonoBehaviour<SocialManager>
{

}
