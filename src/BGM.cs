/*
 * Starts looping music picked by SelectBGM: 1 home, 2 waiting, 3 a random battle track, 4 attack,
 * and nothing for any other value. It runs on both OnEnable and Start, so re-enabling the object
 * starts the track again.
 */
using UnityEngine;
using Photon.Pun;
using Photon.Realtime;

public class BGM : MonoBehaviourPunCallbacks
{
    [SerializeField]
    private AudioSource HomeBGM;

    [SerializeField]
    private AudioSource WaitingBGM;

    [SerializeField]
    private AudioSource BattleBGM1;

    [SerializeField]
    private AudioSource BattleBGM2;

    [SerializeField]
    private AudioSource BattleBGM3;

    [SerializeField]
    private AudioSource BattleBGM4;

    [SerializeField]
    private AudioSource AtackBGM;

    [SerializeField]
    public int SelectBGM;
    void Start()
    {
        BGMPlay(SelectBGM);
    }
    void OnEnable()
    {
        BGMPlay(SelectBGM);
    }
    // BGMを再生する
    public void BGMPlay(int BGMNum)
    {
        switch (BGMNum)
        {
            case 1:
            HomeBGM.loop = true;    // ループ再生
            // Play restarts a source that is already playing, so on first activation, which calls
            // this twice, the track starts from the beginning again.
            HomeBGM.Play();         // 再生
            break;
            case 2:
            WaitingBGM.loop = true;    // ループ再生
            WaitingBGM.Play();         // 再生
            break;
            case 3:
            // OnEnable and then Start call this on the first activation; a battle track already
            // playing is kept, so only one plays.
            if (BattleBGM1.isPlaying || BattleBGM2.isPlaying || BattleBGM3.isPlaying || BattleBGM4.isPlaying) break;
            // The int overload excludes the upper bound, so randam is 1 to 4 and exactly one
            // branch below runs, each track with the same chance.
            int randam = Random.Range(1, 5);
            if (randam == 1)
            {
                BattleBGM1.loop = true;    // ループ再生
                BattleBGM1.Play();         // 再生
            }
            if (randam == 2)
            {
                BattleBGM2.loop = true;    // ループ再生
                BattleBGM2.Play();         // 再生
            }
            if (randam == 3)
            {
                BattleBGM3.loop = true;    // ループ再生
                BattleBGM3.Play();         // 再生
            }
            if (randam == 4)
            {
                BattleBGM4.loop = true;    // ループ再生
                BattleBGM4.Play();         // 再生
            }
            break;
            case 4:
            AtackBGM.loop = true;    // ループ再生
            AtackBGM.Play();         // 再生
            break;
        }
    }
}
