/*
 * Sets up an object as a damage source. Awake checks for a 2D collider, forces the layer to
 * "DoDamage" and turns the m_ToHurt choice into the read-only playerBlack and playerWhite flags,
 * while the public m_Damages holds the amount.
 */
using UnityEngine;

public class BehaviourDoDamage : MonoBehaviour
{
    public enum PlayerToHurt
    {
        PLAYER_WHITE,
        PLAYER_BLACK,
        PLAYER_BOTH
    }

    public PlayerToHurt m_ToHurt = PlayerToHurt.PLAYER_BOTH;

    private bool m_PlayerBlack;
    public bool playerBlack
    {
        get { return m_PlayerBlack; }
    }

    private bool m_PlayerWhite;
    public bool playerWhite
    {
        get { return m_PlayerWhite; }
    }

    public int m_Damages = 1;

    private void Awake() {
        if (this.GetComponent<Collider2D>() == null) {
            Debug.LogError("[BehaviourDoDamage] BehaviourDoDamage can't find any Collider2D on " + gameObject.name);
        }

        if (this.gameObject.layer != LayerMask.NameToLayer("DoDamage")) {
            Debug.LogWarning("[BehaviourDoDamage] GameObject layer must be Obstacle [" + LayerMask.NameToLayer("DoDamage") + "] ; previous layer [" + this.gameObject.layer + "] replaced.");
            this.gameObject.layer = LayerMask.NameToLayer("DoDamage");
        }

        // PLAYER_BOTH sets both flags, and each single choice sets only its own.
        m_PlayerBlack = m_ToHurt == PlayerToHurt.PLAYER_BLACK || m_ToHurt == PlayerToHurt.PLAYER_BOTH;
        m_PlayerWhite = m_ToHurt == PlayerToHurt.PLAYER_WHITE || m_ToHurt == PlayerToHurt.PLAYER_BOTH;
    }
}
