// The node and structure pickers: keeps the ticked items, shows each one's name with its path in
// #SelectedNodes, and hands the choice to parent.DealwithNodeSelect(ids, names) when the page sits
// in a frame whose page has that hook.
var selectedNodes = [];

function ShowSelectedNodes() {
    var list = document.getElementById("SelectedNodes"), ids = [], names = [];
    list.innerHTML = "";
    for (var i = 0; i < selectedNodes.length; i++) {
        var node = selectedNodes[i];
        ids.push(node.id);
        names.push(node.name);
        list.appendChild(document.createElement("div")).textContent = node.name + (node.path ? "（" + node.path + "）" : "");
    }
    if (parent != window && parent.DealwithNodeSelect) {
        parent.DealwithNodeSelect(ids.join(","), names.join(","));
    }
}

function SelectedNode(item, nodeId, path) {
    return { id: nodeId, name: item.getAttribute("relName") || path.split(">>").pop(), path: path };
}

// check: every ticked item
function SetNodeSelect(itemId, nodeId, path) {
    var item = document.getElementById(itemId);
    selectedNodes = selectedNodes.filter(function (node) { return node.id != nodeId; });
    if (item.checked) {
        selectedNodes.push(SelectedNode(item, nodeId, path));
    }
    ShowSelectedNodes();
}

// link: only the item just ticked
function SetNode(itemId, nodeId, path) {
    var items = document.getElementsByName("Item"), item = document.getElementById(itemId);
    for (var i = 0; i < items.length; i++) {
        if (items[i] != item) {
            items[i].checked = false;
        }
    }
    selectedNodes = item.checked ? [SelectedNode(item, nodeId, path)] : [];
    ShowSelectedNodes();
}

// sureBtn: the ticked rows
function SureSelect() {
    var items = document.getElementsByName("Item");
    selectedNodes = [];
    for (var i = 0; i < items.length; i++) {
        if (items[i].checked) {
            selectedNodes.push(SelectedNode(items[i], items[i].value, ""));
        }
    }
    ShowSelectedNodes();
}
