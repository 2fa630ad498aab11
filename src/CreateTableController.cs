/*
 * Turns a create-table request from its view into a CreateTableRequestPacket. OnCreateTable takes
 * the bet and seat count, stamps the current game id, attaches the values as typed byte parameters
 * and sends the packet through GameControl's cubeia connection. It then records the seat count in
 * AppConfig.GameConfig.NUM_USER.
 */
using UnityEngine;
using Us.Mobile.CoreBase;
using Us.Mobile.CoreBase.Controller;
using Us.Mobile.Utilites;

public class CreateTableController : BaseAppController
{
    #region Constructor
    public CreateTableController(Interface.IView view) : base(view)
    {
    }
    #endregion Constructor

    #region Override method.
    /// <summary>
    /// Writer Componse controller ở đây.
	/// </summary>
    public override void StartController()
    {
        base.StartController();
    }
    #endregion Override method.

    [HandleUIEvent(EventType = HandlerType.EVN_VIEW_HANDLER)]
    void OnCreateTable(params object[] para)
    {
        // para[0] and para[1] must be boxed ints in this order, as CreateTableViewScript.OnClickOk
        // passes them; any other type makes the cast throw.
        int bet = (int)para[0];
        int nuser = (int)para[1];
        int gameId = int.Parse(AppConfig.ClientConfig.UserInfo.CURRENT_GAME_ID);
        com.cubeia.firebase.io.protocol.CreateTableRequestPacket packet = new com.cubeia.firebase.io.protocol.CreateTableRequestPacket();
        packet.gameid = gameId;
        // seats is a byte, so only the low 8 bits of the count survive; the view keeps the count
        // between 2 and 9.
        packet.seats = (byte)nuser;
        packet.seq = 1;

        // Clearing first leaves exactly the six parameters added below, whatever the packet's list
        // held before.
        packet.parameters.Clear();
        packet.parameters.Add(new com.cubeia.firebase.io.protocol.Param("gameId", 1, Utils.IntToByteArray(gameId)));
        packet.parameters.Add(new com.cubeia.firebase.io.protocol.Param("Name", 0, Utils.ObjectToByteArray("zo zo")));
        packet.parameters.Add(new com.cubeia.firebase.io.protocol.Param("Mark", 1, Utils.IntToByteArray(bet)));
        // The second argument is 1 for the integer payloads and 0 for the serialized Name. AG is
        // ten times the bet, e.g. bet 500 sends 5000.
        packet.parameters.Add(new com.cubeia.firebase.io.protocol.Param("AG", 1, Utils.IntToByteArray(bet * 10)));
        packet.parameters.Add(new com.cubeia.firebase.io.protocol.Param("Vip", 1, Utils.IntToByteArray(0)));
        packet.parameters.Add(new com.cubeia.firebase.io.protocol.Param("Player", 1, Utils.IntToByteArray(nuser)));
        GameControl.instance.cubeia.sendPacket(packet);
        AppConfig.GameConfig.NUM_USER = nuser;
    }
}
