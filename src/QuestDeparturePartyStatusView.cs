/*
 * Shows the selected party's name, total HP and per-job attack totals, and refreshes them each
 * time the ticket view model reports a party change. A helper set through SetHelper adds its
 * leader's stats to these sums. It is only read on the next party change, because setting it does
 * not redraw the labels.
 */
using UnityEngine;
using Peldaria;

public class QuestDeparturePartyStatusView : MonoBehaviour
{
    [SerializeField] UILabel partyName;
    [SerializeField] UILabel hp;
    [SerializeField] UILabel attackerAtk;
    [SerializeField] UILabel wizardAtk;
    [SerializeField] UILabel shooterAtk;

    PersonBattleParty selectParty;
    Helper selectHelper;

    public void Initialize(DepartureTicketViewModel ticketVM)
    {
        ticketVM.BindParty(OnChangedSelectParty);
    }

    public void SetHelper(Helper helper)
    {
        selectHelper = helper;
    }

    void OnChangedSelectParty(object sender, Jackpot.PropertyChangedEventArgs<Peldaria.PersonBattleParty> e)
    {
        UpdateView(e.NewValue);
    }

    void UpdateView(PersonBattleParty selectParty)
    {
        var totalHp = selectParty.HpSumAll;
        var attackerAtk = selectParty.AtkSumAttacker;
        var wizardAtk = selectParty.AtkSumWizard;
        var shooterAtk = selectParty.AtkSumShooter;

        // Without a helper the party's own sums are shown as they are. With one, the leader's max
        // HP is always added to the total.
        if (selectHelper != null)
        {
            var leader = selectHelper.Leader;
            totalHp += leader.MaxHp;

            // The leader's attack goes only to the column matching its job kind, and any other
            // kind adds HP alone. For example, an attacker leader with Attack 500 raises the
            // attacker total by 500.
            switch (leader.CurrentJob.master.kind)
            {
                case JobKind.attacker:
                    attackerAtk += leader.Attack;
                    break;
                case JobKind.wizard:
                    wizardAtk += leader.Attack;
                    break;
                case JobKind.shooter:
                    shooterAtk += leader.Attack;
                    break;
            }
        }

        this.partyName.text = selectParty.Name;
        this.hp.text = totalHp.ToString();
        this.attackerAtk.text = attackerAtk.ToString();
        this.wizardAtk.text = wizardAtk.ToString();
        this.shooterAtk.text = shooterAtk.ToString();
    }
}
