#!/usr/bin/env python3
"""Stands in for a Trac server with its XML-RPC plugin, which no registry here serves.

Answers the methods that src/Trac.cs names, computed from an environment loaded from a JSON
file (tickets with their change logs, priorities, ticket fields, wiki pages) and kept in memory.

    python3 stubs/trac_server.py DATA.json [PORT]

Binds 127.0.0.1 on PORT (0 or absent: a free port), prints its endpoint as the first line and
serves XML-RPC on any path until it is stopped.
"""
import datetime
import json
import sys
from xmlrpc.client import Fault
from xmlrpc.server import SimpleXMLRPCRequestHandler, SimpleXMLRPCServer

OPTIONS = ('order', 'desc', 'max', 'page', 'col', 'row', 'format')


def when(text):
    return datetime.datetime.fromisoformat(text)


class Trac:
    def __init__(self, data):
        self.tickets = {ticket['id']: ticket for ticket in data['tickets']}
        self.priorities = data['priorities']
        self.fields = data['fields']
        self.pages = data['wiki']

    def ticket(self, id):
        if id not in self.tickets:
            raise Fault(404, 'Ticket %d does not exist.' % id)
        return self.tickets[id]

    def get(self, id):
        ticket = self.ticket(id)
        return [id, when(ticket['time']), when(ticket['changetime']), ticket['fields']]

    def query(self, qstr):
        options = {'order': 'id', 'desc': '0', 'max': '0', 'page': '1'}
        tickets = list(self.tickets.values())
        for term in filter(None, qstr.split('&')):
            name, _, value = term.partition('=')
            if name in OPTIONS:
                options[name] = value
                continue
            field = name.rstrip('!~')
            op, values = name[len(field):], value.split('|')
            texts = [ticket['fields'].get(field, '') for ticket in tickets]
            if op == '~':
                tickets = [t for t, text in zip(tickets, texts) if any(v in text for v in values)]
            else:
                tickets = [t for t, text in zip(tickets, texts) if (text in values) != (op == '!')]
        order = options['order']
        tickets.sort(key=lambda t: t['id'] if order == 'id' else t['fields'].get(order, ''),
                     reverse=options['desc'] == '1')
        size, page = int(options['max']), int(options['page'])
        if size > 0:
            tickets = tickets[(page - 1) * size:page * size]
        return [ticket['id'] for ticket in tickets]

    def recent_changes(self, since):
        return [id for id, ticket in self.tickets.items() if when(ticket['changetime']) >= since]

    def change_log(self, id):
        return [[when(time), author, field, old, new, 1 if permanent else 0]
                for time, author, field, old, new, permanent in self.ticket(id)['changelog']]

    def put_page(self, name, content, attributes):
        self.pages[name] = content
        return True


class Handler(SimpleXMLRPCRequestHandler):
    rpc_paths = ()


def main():
    with open(sys.argv[1], encoding='utf-8') as data:
        trac = Trac(json.load(data))
    port = int(sys.argv[2]) if len(sys.argv) > 2 else 0
    server = SimpleXMLRPCServer(('127.0.0.1', port), Handler, logRequests=False, use_builtin_types=True)
    server.register_multicall_functions()
    server.register_function(trac.get, 'ticket.get')
    server.register_function(trac.query, 'ticket.query')
    server.register_function(trac.recent_changes, 'ticket.getRecentChanges')
    server.register_function(trac.change_log, 'ticket.changeLog')
    server.register_function(lambda query: trac.fields, 'ticket.getTicketFields')
    server.register_function(lambda: trac.priorities, 'ticket.priority.getAll')
    server.register_function(lambda: list(trac.pages), 'wiki.getAllPages')
    server.register_function(trac.put_page, 'wiki.putPage')
    print('http://127.0.0.1:%d/login/xmlrpc' % server.server_address[1], flush=True)
    server.serve_forever()


if __name__ == '__main__':
    main()
